/*
 * Feedback popup that sends trimmed text through the session, opened through the static Show,
 * which reuses one named instance under the popup canvas.
 */
using UnityEngine;

public class PopupFeedback : MonoBehaviour 
{
	[SerializeField] private UnityEngine.UI.InputField m_Input = null;
	[SerializeField] private TweenAlphaCanvasGroup m_TweenFade = null;

	// EVENT METHODS: ----------------------------------------------------------

	public void DoClickSend()
	{
		string content = m_Input.text.Trim();
		// Empty or whitespace-only text only shows a toast; the popup stays open and nothing is
		// sent.
		if(string.IsNullOrEmpty(content)) {
			Toast.Show("Feedback content is required", 2f, 0f);
		}
		else {
			Game.main.session.SendFeedback(content);
			Toast.Show("Thank you for your feedback", 2f, 0f);
			m_Input.text = "";
			m_TweenFade.Play(0f);
		}
	}

	// MONOBEHAVIOUR METHODS: --------------------------------------------------

	private void Start()
	{
		
	}

	private void Update()
	{

	}

	private void OnEnable()
	{
		// Dung o cuoi cung
		transform.SetAsLastSibling();
		// Xu ly
		m_Input.text = "";
	}

	public static void Show()
	{
		string popupName = "PopupFeedback";
		Transform canvas = Game.main.canvasManager.transformPopup;
		Transform trans = canvas.Find(popupName);
		if(trans == null) {
			GameObject go = Util.LoadPrefabWithParent("Prefabs/Home/" + popupName, canvas);
			// The name is set so the Find above matches this instance on the next Show instead of
			// loading another copy.
			go.name = popupName;
			trans = go.transform;
		}
		trans.gameObject.SetActive(true);
	}
}
