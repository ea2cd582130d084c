using System;
using UnityEngine;

/// <summary>
/// The framework's button: a touch (a click on its collider) runs DoTouch unless DoBreakTouch
/// refuses it. Subclasses do their setup and teardown in DoAwake and DoDestroy.
/// </summary>
public class ButtonWidget : MonoBehaviour {
    [Serializable]
    public class WidgetSettings {
        /// <summary>While false, the button refuses touches.</summary>
        public bool canExecute = true;

        /// <summary>The touch must pass the parental gate first; the buttons ask it.</summary>
        public bool parentalGate;
    }

    public WidgetSettings widgetSettings = new WidgetSettings();

    void Awake() {
        DoAwake();
    }

    void OnDestroy() {
        DoDestroy();
    }

    void OnMouseDown() {
        Touch();
    }

    public void Touch() {
        if (!DoBreakTouch())
            DoTouch();
    }

    protected virtual void DoAwake() {
    }

    protected virtual void DoDestroy() {
    }

    /// <summary>True refuses the touch.</summary>
    protected virtual bool DoBreakTouch() {
        return !widgetSettings.canExecute;
    }

    protected virtual void DoTouch() {
    }
}
