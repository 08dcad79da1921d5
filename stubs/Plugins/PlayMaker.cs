// Stand-in for the PlayMaker plugin's PlayMakerFSM: a named state machine whose states and
// transitions the scene lists; it does no actions of its own.
using System.Collections.Generic;
using UnityEngine;

public class FsmTransition
{
	// A null fromState is a global transition, taken from any state.
	public string fromState, eventName, toState;

	public FsmTransition(string fromState, string eventName, string toState)
	{
		this.fromState = fromState;
		this.eventName = eventName;
		this.toState = toState;
	}
}

public class PlayMakerFSM : MonoBehaviour
{
	public string FsmName = "FSM";
	public List<FsmTransition> transitions = new List<FsmTransition>();

	public string ActiveStateName { get; private set; }

	public void ChangeState(string stateName) { ActiveStateName = stateName; }

	// A disabled FSM ignores events.
	public void SendEvent(string eventName)
	{
		if (!enabled) return;
		foreach (FsmTransition t in transitions)
		{
			if (t.eventName == eventName && (t.fromState == null || t.fromState == ActiveStateName))
			{
				ActiveStateName = t.toState;
				return;
			}
		}
	}
}
