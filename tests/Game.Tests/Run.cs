// How the tests do the engine's part: a fresh scene for each test, actions made as the PlayMaker
// editor makes them and run in a PlayMakerFSM whose transitions lead each event the action holds
// to a state of the same name, so ActiveStateName tells which event was sent.
using System;
using System.Reflection;
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest
{
    protected EngineTest() => EngineLoop.Reset();

    /// <summary>A new action with the editor's defaults (Reset), then the test's values.</summary>
    protected static T New<T>(Action<T> set = null) where T : FsmStateAction, new()
    {
        var action = new T();
        action.Reset();
        set?.Invoke(action);
        return action;
    }

    /// <summary>The action in state "State" of a new PlayMakerFSM on the owner (a new "Owner"
    /// if none), run for the given frames.</summary>
    protected static PlayMakerFSM Run(FsmStateAction action, GameObject owner = null, int frames = 1)
    {
        var fsm = (owner ?? new GameObject("Owner")).AddComponent<PlayMakerFSM>();
        FsmState state = fsm.Fsm.AddState("State", action);
        foreach (FieldInfo f in action.GetType().GetFields())
            foreach (FsmEvent e in f.GetValue(action) as FsmEvent[] ?? new[] { f.GetValue(action) as FsmEvent })
            {
                if (e == null || fsm.Fsm.GetState(e.Name) != null) continue;
                state.AddTransition(e.Name, e.Name);
                fsm.Fsm.AddState(e.Name);
            }
        Frames(frames);
        return fsm;
    }

    protected static void Frames(int count, float deltaTime = 1f / 60)
    {
        for (int i = 0; i < count; i++) EngineLoop.Frame(deltaTime);
    }

    /// <summary>A new object, under a parent if one is given.</summary>
    protected static GameObject Make(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    protected static FsmOwnerDefault Target(GameObject go)
        => new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = go };
}
