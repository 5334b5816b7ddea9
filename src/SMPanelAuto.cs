/*
 * Pop-up list of auto-spin options that shows itself, spreads its options out, and hides again
 * after a few seconds or when an option is picked. Play and DoClick call Stop first, which cancels
 * the pending hide and all tweens.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SMPanelAuto : MonoBehaviour {
	[SerializeField] private GameObject m_GoContent;

	[SerializeField] private CanvasGroup m_CanvasGroup;

	[SerializeField] private Transform m_GroupOption;

	[SerializeField] private Text m_TxtAuto;

	private ICallback.CallFunc2<int> onClickOptionCallback;

	public bool contentActiveSelf {
		get { return m_GoContent.activeSelf; }
	}

	public void DoClick(int option) {
		Stop ();
		if (onClickOptionCallback != null) {
			onClickOptionCallback (option);
		}
	}

	public void SetOnClickOptionCallback(ICallback.CallFunc2<int> func) {
		onClickOptionCallback = func;
	}

	public void SetLabel(string msg) {
		m_TxtAuto.text = msg;
	}

	public void Stop() {
		StopAllCoroutines ();

		m_CanvasGroup.DOKill ();
		foreach (Transform t in m_GroupOption) {
			t.DOKill ();
		}

		m_GoContent.SetActive (false);
		m_CanvasGroup.alpha = 0f;

		SetLabel ("");
	}

	public void Play() {
		Stop ();

		float yAnchor = 0f;
		float yOffset = 60f;
		float delay = 0f;
		// Each option starts at 0 and rises to 0, 60, 120 and so on, over durations of 0, 0.15 and
		// 0.3 seconds, so the lower options settle first.
		foreach (Transform t in m_GroupOption) {
			RectTransform rt = t.GetComponent<RectTransform> ();
			rt.anchoredPosition = Vector2.zero;
			rt.DOAnchorPosY (yAnchor, delay);
			yAnchor += yOffset;
			delay += 0.15f;
		}

		m_GoContent.SetActive (true);
		m_CanvasGroup.alpha = 1f;

		// After 4 seconds the panel fades out over 0.5 seconds, then Stop hides it and clears the
		// label.
		StartCoroutine (Util.Delay (() => {
			m_CanvasGroup.DOFade (0f, 0.5f).OnComplete (()=>{
				Stop ();
			});
		}, 4f));
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
