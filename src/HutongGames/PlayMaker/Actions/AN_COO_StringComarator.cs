/*
 * Checks whether a string variable contains any entry of a string array, stores the result and
 * sends trueEvent or falseEvent. With everyFrame set, it keeps re-checking in OnUpdate instead of
 * finishing.
 */
using System;

namespace HutongGames.PlayMaker.Actions
{
  public class AN_COO_StringComarator : FsmStateAction
  {
    [Tooltip("Event to send if true.")]
    public FsmEvent trueEvent;
    [Tooltip("Event to send if false.")]
    public FsmEvent falseEvent;
    [UIHint(UIHint.Variable)]
    [Tooltip("Store the true/false result in a bool variable.")]
    public FsmBool storeResult;
    [Tooltip("Repeat every frame. Useful if any of the strings are changing over time.")]
    public bool everyFrame;

        [RequiredField]
        [ArrayEditor(VariableType.String, "", 0, 0, 65536)]
        [Tooltip("Test if the String variable contains this string.")]
        public FsmArray containsString;

        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("The String variable to test.")]
        public FsmString stringVariable;

    public override void Reset()
    {
      this.stringVariable = null;
      this.containsString = null;
      this.trueEvent = null;
      this.falseEvent = null;
      this.storeResult = null;
      this.everyFrame = false;
    }

    public override void OnEnter()
    {
      this.DoStringContains();
      if (this.everyFrame)
        return;
      this.Finish();
    }

    public override void OnUpdate()
    {
      this.DoStringContains();
    }

    private void DoStringContains()
    {
      bool found = false;
      // If either input is None, nothing is stored and no event is sent.
      if (this.stringVariable.IsNone || this.containsString.IsNone)
        return;
      string[] strArray = new string[this.containsString.Length];
      for (int index = 0; index < this.containsString.Length; ++index)
        strArray[index] = (string) this.containsString.Values[index];
      // The search stops at the first match. An empty array leaves found false, so falseEvent is
      // sent.
      foreach (string str in strArray)
      {
        found = this.stringVariable.Value.Contains(str);
        if (found)
          break;
      }
      // The result is stored before any event is sent, so the bool is already set if the event
      // changes state.
      if (this.storeResult != null)
        this.storeResult.Value = found;
      // Each check sends at most one event: trueEvent on a match, falseEvent otherwise, and each
      // only when assigned.
      if (found && this.trueEvent != null)
      {
        this.Fsm.Event(this.trueEvent);
      }
      else
      {
        if (found || this.falseEvent == null)
          return;
        this.Fsm.Event(this.falseEvent);
      }
    }
  }
}
