using System;
using System.Collections;
using UnityEngine;

public static class MgCoroutineHelper {
    /// <summary>A coroutine that waits the given seconds, then calls back.</summary>
    public static IEnumerator WaitThenCallback(float seconds, Action callback) {
        yield return new WaitForSeconds(seconds);
        callback();
    }

    /// <summary>A coroutine that waits the given number of frames, then calls back.</summary>
    public static IEnumerator WaitThenCallback(int frames, Action callback) {
        for (int i = 0; i < frames; i++)
            yield return null;
        callback();
    }
}
