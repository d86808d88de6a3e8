/*
 * Forwards Unity's Update, LateUpdate and FixedUpdate to a StateMachineEngine that Initialize
 * builds from an enum type; before Initialize the per-frame calls do nothing, and ChangeState
 * needs Initialize to have run.
 */
using System;
using UnityEngine;

// A MonoBehaviour whose <State>_Enter/_Exit/_Update/... methods run through a StateMachineEngine.
public class StateMachineBehaviour : MonoBehaviour {

    public StateMachineEngine StateMachine { get; private set; }

    public void Initialize<T>() where T : struct {
        StateMachine = new StateMachineEngine(this, typeof(T));
    }

    public void ChangeState(Enum state) {
        StateMachine.ChangeState(state);
    }

    public void Update() {
        if (StateMachine != null) {
            StateMachine.Update();
        }
    }

    public void LateUpdate() {
        if (StateMachine != null) {
            StateMachine.LateUpdate();
        }
    }

    public void FixedUpdate() {
        if (StateMachine != null) {
            StateMachine.FixedUpdate();
        }
    }
}
