/*
 * Fades the colour alpha of every SkeletonGraphic in an array with DOTween, started by Play, and
 * automatically on enable when that option is on. Each play kills each graphic's running tweens,
 * sets its alpha to the start value and fades it. Each graphic's tween has its own completion
 * callback, so the complete event fires once per graphic: three times for three graphics, and
 * never for an empty array. Duration is kept at 0.02 seconds or more.
 */
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using UnityEngine.Events;

public class TweenAlphaSkeletonGraphic : ITween {

	[SerializeField] private SkeletonGraphic[] m_ArraySkeletonGraphic;
	[SerializeField][Range(0f, 1f)] private float from = 1, to;
	[SerializeField] private float duration = 0.3f;
	[SerializeField] private bool m_AutoplayOnEnable = true;
	[SerializeField] private UnityEvent m_OnEnable, m_OnTweenComplete;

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
	/// Clamps into 0..1 and changes only alpha, keeping each graphic's RGB.
	/// </summary>
	public void DoReset (float alpha) {
		if (alpha > 1) {
			alpha = 1;
		}
		if (alpha < 0) {
			alpha = 0;
		}
		foreach (SkeletonGraphic sg in m_ArraySkeletonGraphic) {
			Color c = sg.color;
			c.a = alpha;
			sg.color = c;
		}
	}
	public void AddTweenCompleteListener (UnityAction call) {
		// Created on demand when no inspector-set event exists.
		if (m_OnTweenComplete == null) {
			m_OnTweenComplete = new UnityEvent ();
		}
		m_OnTweenComplete.AddListener (call);
	}

	protected override void PlayTween () {
		foreach (SkeletonGraphic sg in m_ArraySkeletonGraphic) {
			// Kills without completing, so an interrupted fade does not fire the complete event.
			sg.DOKill (false);
			Color c = sg.color;
			c.a = from;
			sg.color = c;
			sg.DOFade (to, duration)
			.OnComplete (() => {
				if (m_OnTweenComplete != null) {
					m_OnTweenComplete.Invoke ();
				}
			});
		}
	}

	private void Start () {

	}

	private void Update () {

	}

	private void OnEnable () {
		if (m_AutoplayOnEnable) {
			Play ();
		}
		if (m_OnEnable != null) {
			m_OnEnable.Invoke ();
		}
	}
	private void OnValidate () {
		duration = Mathf.Max (duration, 0.02f);
	}
}
