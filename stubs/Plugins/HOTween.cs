// Stand-in for the HOTween plugin: the game imports its namespaces and uses nothing in them.
namespace Holoville.HOTween
{
	static class Unused { }
}

namespace Holoville.HOTween.Core
{
	static class Unused { }
}

namespace Holoville.HOTween.Plugins
{
	static class Unused { }
}
