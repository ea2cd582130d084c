/*
 * Shows a logo after a one-second delay, lets a click stop its animation and sound, and loads the
 * main scene one second after the Animator reaches End. Awake hides all child renderers and
 * disables the collider. AsyncStartAnim then reveals them, fires Start, plays the sound and
 * enables the collider. _thisAnimator doubles as the phase flag: null before the reveal, set while
 * the logo runs, and null again once loading begins.
 */
using UnityEngine;
using System.Collections;

[DisallowMultipleComponent]
[RequireComponent(typeof(Animator))]
public class WowLogoController : MonoBehaviour {
    private const string animStateEnd = "End";
    private const string animStop = "Stop";
    private const string animStart = "Start";

    private Animator _thisAnimator;
    private AudioSource _thisSound;
    private Collider _thisCollader;
    private Renderer[] _renderers;

    private TextMesh _errorMessage;

    IEnumerator AsyncStartAnim() {
        // A call after the reveal has already run does nothing.
        if (_thisAnimator != null) {
            yield break;
        }
        yield return new WaitForSeconds(1.0f);

        _thisAnimator = GetComponent<Animator>();
        _thisSound = GetComponent<AudioSource>();

        if (_renderers != null) {
            for (int i = 0; i < _renderers.Length; i++) {
                _renderers[i].enabled = true;
            }
        }

        if (_thisAnimator != null) {
            _thisAnimator.SetTrigger(animStart);
        }
        if (_thisSound != null) {
            _thisSound.Play();
        }
        if( _thisCollader != null) {
            _thisCollader.enabled = true;
        }
    }

    IEnumerator AsyncLoadLevel() {
        if (_thisAnimator == null) {
            yield break;
        }
        // Cleared first so Update stops checking and later calls return early, which keeps the
        // scene from loading twice.
        _thisAnimator = null;
        AppState appState = GlobalSingletonBehaviour<AppState>.instance;
        yield return new WaitForSeconds(1.0f);

        appState.LoadScene(AppSettings.instance.scene.mainIndex);
    }

    // Use this for initialization
    void Awake() {
        _thisAnimator = null;
        _errorMessage = null;
        _thisCollader = GetComponent<Collider>();
        // The collider stays off while the logo is hidden, so clicks cannot stop the animation
        // before it starts.
        if (_thisCollader != null) {
            _thisCollader.enabled = false;
        }
        _renderers = GetComponentsInChildren<Renderer>();
        if (_renderers != null) {
            for (int i = 0; i < _renderers.Length; i++) {
                _renderers[i].enabled = false;
            }
        }

        GameObject objerr = GameObject.Find("errorMessage");
        if (objerr != null) {
            _errorMessage = objerr.GetComponent<TextMesh>();
        }

        StartCoroutine(AsyncStartAnim());
    }

    void OnMouseDown() {
        if (_thisAnimator != null) {
            _thisAnimator.SetTrigger(animStop);
        }
        if (_thisSound != null) {
            _thisSound.Stop();
        }
    }

    /// <summary>
    /// Same effect as OnMouseDown, under a second message name.
    /// </summary>
    void OnMouseDownMT() {
        if (_thisAnimator != null) {
            _thisAnimator.SetTrigger(animStop);
        }
        if (_thisSound != null) {
            _thisSound.Stop();
        }
    }

    // Update is called once per frame
    void Update() {
        if (_thisAnimator == null) {
            return;
        }

        // Jump to next
        if (_thisAnimator.GetCurrentAnimatorStateInfo(0).IsName(animStateEnd)) {
            StartCoroutine(AsyncLoadLevel());
        }
    }

}
