// Stand-in for PlayMaker's FsmTemplate: an asset holding an FSM that PlayMakerFSM components can
// take a copy of (PlayMakerFSM.SetFsmTemplate).
using HutongGames.PlayMaker;
using UnityEngine;

public class FsmTemplate : ScriptableObject
{
    public Fsm fsm = new Fsm();
}
