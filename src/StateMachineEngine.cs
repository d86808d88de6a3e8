/*
 * Built from an enum type, it finds on the owner, by reflection, methods named after each value
 * plus _Enter, _Exit, _Update, _LateUpdate or _FixedUpdate, and stores them per state. ChangeState
 * runs the old state's Exit, waits for it when it is a coroutine, then runs the new Enter,
 * starting it as a coroutine if it returns one. The per-frame calls reach only the current state
 * and are skipped during a transition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// Runs the states of a StateMachineBehaviour: an IEnumerator Exit finishes before the next Enter.
public class StateMachineEngine {

    public static void DoNothing() {
    }

    public static IEnumerator DoNothingCoroutine() {
        yield break;
    }

    private MonoBehaviour _owner;
    private Dictionary<Enum, StateMapping> _states = new Dictionary<Enum, StateMapping>();
    private StateMapping _current;                  // Null while a transition runs.
    private Enum _state;
    private bool _exiting;

    public StateMachineEngine(MonoBehaviour owner, Type enumType) {
        _owner = owner;
        foreach (Enum value in Enum.GetValues(enumType)) {
            StateMapping m = new StateMapping(value);
            // A method that is not found keeps the StateMapping's own default for that slot.
            m.Enter = Routine(value + "_Enter") ?? m.Enter;
            m.Exit = Routine(value + "_Exit") ?? m.Exit;
            m.Update = Method(value + "_Update") ?? m.Update;
            m.LateUpdate = Method(value + "_LateUpdate") ?? m.LateUpdate;
            m.FixedUpdate = Method(value + "_FixedUpdate") ?? m.FixedUpdate;
            _states[value] = m;
        }
    }

    private MethodInfo Find(string name) {
        // Lookup is by exact name, public or not; a method with that name but parameters or
        // another return type makes CreateDelegate throw.
        return _owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
    }

    private Action Method(string name) {
        MethodInfo mi = Find(name);
        return mi == null ? null : (Action)Delegate.CreateDelegate(typeof(Action), _owner, mi);
    }

    private Func<IEnumerator> Routine(string name) {
        MethodInfo mi = Find(name);
        if (mi == null) {
            return null;
        }
        if (mi.ReturnType == typeof(IEnumerator)) {
            return (Func<IEnumerator>)Delegate.CreateDelegate(typeof(Func<IEnumerator>), _owner, mi);
        }
        Action a = Method(name);
        // Void methods are wrapped to return null, which ChangeState and Enter treat as finished
        // at once.
        return () => { a(); return null; };
    }

    // The new state is reported at once; its Enter waits for a running Exit coroutine.
    public Enum GetState() {
        return _state;
    }

    public void ChangeState(Enum state) {
        _state = state;
        // While an Exit coroutine runs, only the target is updated; FinishExit enters whatever
        // state was set last, so with A exiting, ChangeState(B) then ChangeState(C) enters only C.
        if (_exiting) {
            return;
        }
        StateMapping old = _current;
        _current = null;
        if (old != null) {
            IEnumerator e = old.Exit();
            // The first MoveNext runs Exit up to its first yield; if it ends there, the new state
            // is entered in this same call.
            if (e != null && e.MoveNext()) {
                _exiting = true;
                _owner.StartCoroutine(FinishExit(e));
                return;
            }
        }
        Enter();
    }

    private IEnumerator FinishExit(IEnumerator e) {
        do {
            // Yields the step already taken by the earlier MoveNext before advancing again.
            yield return e.Current;
        } while (e.MoveNext());
        _exiting = false;
        Enter();
    }

    private void Enter() {
        // Throws KeyNotFoundException for a value not from the enum given at construction.
        _current = _states[_state];
        IEnumerator e = _current.Enter();
        if (e != null) {
            _owner.StartCoroutine(e);
        }
    }

    public void Update() {
        if (_current != null) {
            _current.Update();
        }
    }

    public void LateUpdate() {
        if (_current != null) {
            _current.LateUpdate();
        }
    }

    public void FixedUpdate() {
        if (_current != null) {
            _current.FixedUpdate();
        }
    }
}
