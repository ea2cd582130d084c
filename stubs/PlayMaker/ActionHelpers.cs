// Stand-in for PlayMaker's ActionHelpers (the helpers actions share) and LogLevel: a weighted
// random pick and the FSM log, which is the console here.
using System;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public enum LogLevel { Info, Warning, Error }

    public static class ActionHelpers
    {
        /// <summary>An index drawn with chance in proportion to its weight; -1 when no weight is
        /// above 0.</summary>
        public static int GetRandomWeightedIndex(FsmFloat[] weights)
        {
            float total = 0f;
            foreach (FsmFloat w in weights) total += w.Value;
            float pick = UnityEngine.Random.Range(0f, total);
            for (int i = 0; i < weights.Length; i++)
            {
                if (pick < weights[i].Value) return i;
                pick -= weights[i].Value;
            }
            return -1;
        }

        /// <summary>Writes the line to PlayMaker's log (the console, with the owner, FSM and
        /// level), and also to Unity's log at that level when asked.</summary>
        public static void DebugLog(Fsm fsm, LogLevel logLevel, string text, bool sendToUnityLog = false)
        {
            Console.WriteLine("PlayMaker " + logLevel + " " + fsm.OwnerName + " : " + fsm.Name + ": " + text);
            if (!sendToUnityLog) return;
            if (logLevel == LogLevel.Error) Debug.LogError(text);
            else if (logLevel == LogLevel.Warning) Debug.LogWarning(text);
            else Debug.Log(text);
        }
    }
}
