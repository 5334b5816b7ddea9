/*
 * Moves a RectTransform's anchoredPosition from one point to another with DOTween, with an
 * optional loop count. Play is triggered automatically on enable when that option is on. onTween
 * is set true when the move starts and false in its completion callback. Duration is kept at 0.02
 * seconds or more, and the loop count at -1 or more.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class TweenAnchoredPosition : ITween {

	/// <summary>
	/// Becomes false only on completion, so it stays true with m_Loop at -1 or when a move is
	/// killed before it ends.
	/// </summary>
	public bool onTween {get; private set;}

	[SerializeField] private RectTransform m_RectTarget;
	[SerializeField] private Vector2 from, to;
	[SerializeField] private float duration = 0.5f;
	[SerializeField] private bool m_AutoplayOnEnable = true;
	/// <summary>
	/// DOTween loop count, where -1 repeats forever. With 3 loops and a duration of 0.5, completion
	/// comes after 1.5 seconds.
	/// </summary>
	[SerializeField] private int m_Loop;
	[SerializeField] private UnityEvent m_OnEnable, m_OnTweenComplete;

	public void SetFrom (Vector2 from) {
		this.from = from;
	}
	public void SetTo (Vector2 to) {
		this.to = to;
	}
	public void SetDuration (float duration) {
		this.duration = Mathf.Max (duration, 0.02f);
	}
	public void DoReset (Vector2 v2) {
		m_RectTarget.anchoredPosition = v2;
	}
	public void AddTweenCompleteListener (UnityAction call) {
		if (m_OnTweenComplete == null) {
			m_OnTweenComplete = new UnityEvent ();
		}
		m_OnTweenComplete.AddListener (call);
	}

	protected override void PlayTween () {
		if (m_RectTarget != null) {
			m_RectTarget.DOKill (false);
			// Snapping to the start point first means every loop and replay begins from the same
			// place.
			m_RectTarget.anchoredPosition = from;
			onTween = true;
			// The false argument turns off snapping to whole-pixel positions.
			m_RectTarget.DOAnchorPos (to, duration, false)
			.SetLoops (m_Loop)
			.OnComplete (() => {
				onTween = false;
				if (m_OnTweenComplete != null) {
					m_OnTweenComplete.Invoke ();
				}
			});
		}
	}

	private void OnEnable () {
		if (m_AutoplayOnEnable) {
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
		m_Loop = Mathf.Max (m_Loop, -1);
	}
}
