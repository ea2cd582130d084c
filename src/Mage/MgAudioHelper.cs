using Beldero.Utils;
using UnityEngine;

public static class MgAudioHelper {
    /// <summary>Plays the UI click (AppSettings' click sound in Resources), if there is one.</summary>
    public static void Click() {
        Audio.PlaySound(Resources.Load<AudioClip>(AppSettings.instance.ui.uriClick));
    }
}
