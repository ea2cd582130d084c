using System;
using System.Collections;
using UnityEngine;

public static class MgCoroutineHelper {
    /// <summary>A coroutine that waits the given seconds of game time, then calls back.</summary>
    public static IEnumerator WaitThenCallback(float seconds, Action callback) {
        yield return new WaitForSeconds(seconds);
        callback();
    }
}
