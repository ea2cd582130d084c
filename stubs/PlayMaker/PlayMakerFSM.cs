// Stand-in for PlayMaker's PlayMakerFSM component: one Fsm, entered on Start and updated each
// frame by the engine loop; events sent by name, or broadcast to every running FSM.
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    Fsm fsm = new Fsm();

    public Fsm Fsm
    {
        get
        {
            fsm.Owner = this;
            return fsm;
        }
    }

    public string FsmName { get => fsm.Name; set => fsm.Name = value; }

    public string ActiveStateName => fsm.ActiveStateName;

    public FsmVariables FsmVariables => fsm.Variables;

    void Start() => Fsm.Start();

    void Update() => Fsm.Update();

    void OnGUI() => Fsm.OnGUI();

    public void SendEvent(string eventName) => Fsm.Event(eventName);

    /// <summary>Runs a copy of the template's FSM in place of this one, started at once if this
    /// component has started.</summary>
    public void SetFsmTemplate(FsmTemplate template)
    {
        fsm = template.fsm.Copy(new Dictionary<Object, Object>());
        if (started) Fsm.Start();
    }

    /// <summary>Sends the event to every FSM that is running.</summary>
    public static void BroadcastEvent(string eventName)
    {
        foreach (GameObject go in EngineLoop.SceneObjects())
            foreach (PlayMakerFSM f in go.GetComponents<PlayMakerFSM>())
                if (f.isActiveAndEnabled) f.SendEvent(eventName);
    }

    internal override void AfterCopy(Dictionary<Object, Object> map) => fsm = fsm.Copy(map);
}
