using System.Collections.Generic;

/// <summary>
/// A button that takes the player out of the app (a link, a store page) and reports it to
/// analytics, in an event named after the button's class with the data in uaData.
/// </summary>
public class BaseOpenUrlButton : ButtonWidget {
    protected Dictionary<string, object> uaData = new Dictionary<string, object>();
    protected string _uaOpenUrlEvent;

    protected override void DoAwake() {
        base.DoAwake();
        _uaOpenUrlEvent = GetType().FullName;
    }
}
