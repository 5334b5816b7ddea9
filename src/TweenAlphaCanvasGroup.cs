/*
 * Fades a CanvasGroup's alpha from one value to another with DOTween, started by Play, and
 * automatically on enable when that option is on. Each play fires the begin event and kills the
 * group's running tweens. It then snaps alpha to the start value before fading. The complete event
 * fires when the fade ends. The setter and OnValidate keep duration at 0.02 seconds or more.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class TweenAlphaCanvasGroup : ITween {

	[SerializeField] private CanvasGroup m_CanvasGroup;
	[SerializeField][Range(0f, 1f)] private float from = 1, to;
	[SerializeField] private float duration = 0.3f;
	[SerializeField] private bool m_AutoplayOnEnable = true;
	[SerializeField] private UnityEvent m_OnEnable, m_OnBeginPlay, m_OnTweenComplete;

	public void SetFrom (float from) {
		this.from = from;
	}
	public void SetTo (float to) {
		this.to = to;
	}
	public void SetDuration (float duration) {
		this.duration = Mathf.Max (duration, 0.02f);
	}
	/// <summary>
	/// Clamps into 0..1, so 1.4 sets alpha to 1 and -0.2 sets it to 0.
	/// </summary>
	public void DoReset (float alpha) {
		if (alpha > 1) {
			alpha = 1;
		}
		if (alpha < 0) {
			alpha = 0;
		}
		m_CanvasGroup.alpha = alpha;
	}
	public void AddTweenCompleteListener (UnityAction call) {
		// The event can be null when the component was not set up through the inspector, so it is
		// created on demand.
		if (m_OnTweenComplete == null) {
			m_OnTweenComplete = new UnityEvent ();
		}
		m_OnTweenComplete.AddListener (call);
	}

	protected override void PlayTween () {
		if (m_OnBeginPlay!=null) {
			m_OnBeginPlay.Invoke();
		}
		if (m_CanvasGroup != null) {
			// Killing without completing stops the earlier fade without running its OnComplete, so
			// an interrupted play never fires the complete event.
			m_CanvasGroup.DOKill (false);
			m_CanvasGroup.alpha = from;
			m_CanvasGroup.DOFade (to, duration).OnComplete (() => {
				if (m_OnTweenComplete != null) {
					m_OnTweenComplete.Invoke ();
				}
			});
		}
	}

	private void OnEnable () {
		if (m_AutoplayOnEnable) {
			// With no delay, PlayTween runs first, so the begin event fires before m_OnEnable.
			Play ();
		}
		if (m_OnEnable != null) {
			m_OnEnable.Invoke ();
		}
	}

	private void Start () {

	}

	private void Update () {

	}
	private void OnValidate () {
		duration = Mathf.Max (duration, 0.02f);
	}
}
