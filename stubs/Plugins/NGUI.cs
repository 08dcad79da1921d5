// Stand-in for the NGUI plugin's widgets and helpers (UISprite, UILabel, UISlider, UIItemSlot,
// NGUITools): only what the game's scripts call, written from those calls. Nothing is drawn.
using UnityEngine;

public class UISprite : MonoBehaviour
{
	float fill = 1f;

	// Held within 0..1, so a filling bar reaches exactly 1.
	public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
}

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;
}

public class UISlider : MonoBehaviour
{
	public float value = 1f;
}

// A slot that shows an item and swaps the item that is dropped on it; NGUI reads these two members.
public abstract class UIItemSlot : MonoBehaviour
{
	protected abstract InvGameItem observedItem { get; }

	protected abstract InvGameItem Replace(InvGameItem item);
}

public static class NGUITools
{
	// Both ends included.
	public static int RandomRange(int min, int max)
	{
		if (min >= max) return min;
		return Random.Range(min, max + 1);
	}
}
