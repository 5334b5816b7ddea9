/*
 * Base for tween components. Play first stops every coroutine on the component, which cancels
 * pending delayed starts. It then calls PlayTween at once, or after delay seconds through
 * Util.Delay. Subclasses override PlayTween.
 */
using UnityEngine;
public class ITween : MonoBehaviour {
	public void Play(float delay = 0) {
		StopAllCoroutines ();
		if (delay <= 0) {
			PlayTween ();
		} else {
			StartCoroutine (Util.Delay (() => {
				PlayTween();
			}, delay));
		}
	}
	protected virtual void PlayTween () {
	}
}
