// Stand-in for the CameraFade script: draws nothing; calls onFadeFinish once, fadeDelay + fadeDuration
// seconds of frames later.
using System;
using System.Collections;
using UnityEngine;

public class CameraFade : MonoBehaviour {
	public static void StartAlphaFade (Color newScreenOverlayColor, bool isFadeIn, float fadeDuration, float fadeDelay, Action onFadeFinish) {
		new GameObject ("CameraFade").AddComponent<CameraFade> ().StartCoroutine (Fade (fadeDelay + fadeDuration, onFadeFinish));
	}

	static IEnumerator Fade (float seconds, Action onFadeFinish) {
		yield return new WaitForSeconds (seconds);
		onFadeFinish ();
	}
}
