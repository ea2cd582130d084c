using UnityEngine;

/// <summary>
/// Removes a one-shot sound's object once its AudioSource has finished playing.
/// </summary>
public class Total_DestroyOneShotAudio : MonoBehaviour
{
    void Update()
    {
        AudioSource source = GetComponent<AudioSource>();
        if (source == null || !source.isPlaying)
            Destroy(gameObject);
    }
}
