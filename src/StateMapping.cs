/*
 * Holds one state's enum value, its enter and exit coroutine factories, and its per-frame
 * callbacks, each defaulting to StateMachineEngine's do-nothing handlers until replaced.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class StateMapping {
	public Enum			    state;
	public Func<IEnumerator>Enter		= StateMachineEngine.DoNothingCoroutine;
	public Func<IEnumerator>Exit		= StateMachineEngine.DoNothingCoroutine;
	public Action		    Update		= StateMachineEngine.DoNothing;
	public Action		    LateUpdate	= StateMachineEngine.DoNothing;
	public Action		    FixedUpdate	= StateMachineEngine.DoNothing;
	
	public StateMapping(Enum state) {
		this.state = state;
	}
}
