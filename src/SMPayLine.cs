/*
 * One pay line overlay that can be shown with a label, hidden, or previewed on click. Clicks are
 * ignored while a preview runs, and StopPreview cancels the preview and hides the line.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SMPayLine : MonoBehaviour {
	[SerializeField] private CanvasGroup m_CanvasGroup;

	[SerializeField] private Image m_Image;

	[SerializeField] private Text m_Label;

	[SerializeField] private int m_Id;
	public int id {
		get { return m_Id; }
	}

	private ICallback.CallFunc3<int, GameObject> onPreviewCallback;

	private bool readyToPreview = true;

	public void DoClick() {
		if (readyToPreview && onPreviewCallback != null) {
			onPreviewCallback (id, this.gameObject);
		}
	}

	public void SetOnPreviewCallback(ICallback.CallFunc3<int, GameObject> func) {
		onPreviewCallback = func;
	}

	public void SetLabel(string msg) {
		this.m_Label.text = msg;
	}

	public void SetActive(bool active) {
		m_Image.gameObject.SetActive (active);
		m_CanvasGroup.alpha = active ? 1f : 0f;
	}

	/// <summary>
	/// The preview fades in over 0.25 seconds, holds for 1 second and fades out over 0.25 seconds;
	/// only then is another click accepted. Afterwards the image stays active at zero alpha.
	/// </summary>
	public void PlayPreview() {
		SetActive (true);
		SetLabel ("");

		readyToPreview = false;
		m_CanvasGroup.alpha = 0f;
		m_CanvasGroup.DOFade (1f, 0.25f).OnComplete(()=>{
			StartCoroutine (Util.Delay (() => {
				m_CanvasGroup.DOFade(0f, 0.25f).OnComplete(()=>{
					readyToPreview = true;
				});
			}, 1f));
		});
	}

	public void StopPreview() {
		StopAllCoroutines ();
		m_CanvasGroup.DOKill ();
		SetActive (false);
		readyToPreview = true;
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
