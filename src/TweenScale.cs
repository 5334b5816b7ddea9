/*
 * Scales a Transform from one vector to another with DOTween, with an optional loop count. Play is
 * triggered automatically on enable when that option is on. Each play kills the target's running
 * tweens and sets the scale to the start vector before tweening. The complete event fires after
 * the last loop. Duration is kept at 0.02 seconds or more, and the loop count at -1 or more.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class TweenScale : ITween {

	[SerializeField] private Transform m_Target;
	[SerializeField] private Vector3 from = Vector3.one, to = Vector3.one;
	[SerializeField] private float duration = 0.3f;
	[SerializeField] private bool m_AutoplayOnEnable = true;
	/// <summary>
	/// DOTween loop count, where -1 repeats forever. With 2 loops and a duration of 0.3, completion
	/// comes after 0.6 seconds, and each loop restarts from the start vector.
	/// </summary>
	[SerializeField] private int m_Loop;
	[SerializeField] private UnityEvent m_OnEnable, m_OnTweenComplete;

	public void SetFrom (Vector3 from) {
		this.from = from;
	}
	public void SetTo (Vector3 to) {
		this.to = to;
	}
	public void SetDuration (float duration) {
		this.duration = Mathf.Max (duration, 0.02f);
	}
	/// <summary>
	/// Unlike PlayTween, this does not check for a missing target.
	/// </summary>
	public void DoReset (Vector3 scale) {
		m_Target.transform.localScale = scale;
	}
	public void AddTweenCompleteListener (UnityAction call) {
		if (m_OnTweenComplete == null) {
			m_OnTweenComplete = new UnityEvent ();
		}
		m_OnTweenComplete.AddListener (call);
	}

	protected override void PlayTween () {
		base.PlayTween ();
		if (m_Target != null) {
			// Killing without completing means an interrupted scale never fires the complete
			// event.
			m_Target.DOKill (false);
			m_Target.localScale = from;
			m_Target.DOScale (to, duration)
			.SetLoops (m_Loop)
			.OnComplete (() => {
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
	private void OnValidate() {
		duration = Mathf.Max (duration, 0.02f);
		m_Loop = Mathf.Max (m_Loop, -1);
	}
}
