using System;
using UnityEngine;

/// <summary>
/// The parental gate in front of purchases and links out of the app: it asks a grown-up's question
/// (the product of two numbers), and what it guards runs only once the right answer is given. A
/// wrong answer or a cancel calls the cancel handler instead. The handlers get the gate's view.
/// </summary>
public class ParentalGateService : MonoBehaviour {
    private Action<MonoBehaviour> _onPassed;
    private Action<MonoBehaviour> _onCancelled;

    public int first { get; private set; }
    public int second { get; private set; }

    /// <summary>A question is open.</summary>
    public bool isShown {
        get { return _onPassed != null; }
    }

    /// <summary>Asks a new question, unless one is open.</summary>
    public void CreateUIView(Action<MonoBehaviour> onPassed, Action<MonoBehaviour> onCancelled = null) {
        if (isShown || onPassed == null)
            return;
        _onPassed = onPassed;
        _onCancelled = onCancelled;
        first = UnityEngine.Random.Range(2, 10);
        second = UnityEngine.Random.Range(2, 10);
    }

    public void Answer(int answer) {
        Close(answer == first * second);
    }

    public void Cancel() {
        Close(false);
    }

    private void Close(bool passed) {
        Action<MonoBehaviour> handler = passed ? _onPassed : _onCancelled;
        _onPassed = _onCancelled = null;
        if (handler != null)
            handler(this);
    }
}
