/*
 * Chat panel that slides in and out with two tweens, sends typed messages through the game session
 * and shows messages in a pooled vertical list. Awake wires the pool's bind and size callbacks,
 * Start asks the session for history, and SetAdapter fills the list.
 */
using System.Collections.Generic;
using UIEngine.UIPool;
using UnityEngine;

public class MNTXPanelChat : MonoBehaviour 
{
	[SerializeField] private VerticalPoolGroup m_Pool = null;
	[SerializeField] private UnityEngine.UI.InputField m_Field = null;
	[SerializeField] private CellMNTXChat m_PreCell = null;
	[SerializeField] private TweenAnchoredPosition m_TweenStart = null;
	[SerializeField] private TweenAnchoredPosition m_TweenEnd   = null;

	// PROPERTIES: -------------------------------------------------------------

	private bool onTween { get { return m_TweenStart.onTween || m_TweenEnd.onTween; } }

	// GENERAL METHODS: --------------------------------------------------------

	public void DoClickSend()
	{
		// Whitespace-only text trims to empty, so the field is still cleared but nothing is sent.
		string s = m_Field.text.Trim();
		m_Field.text = "";
		if(!string.IsNullOrEmpty(s)) {
			Game.main.session.MNTXChat(s);
		}
	}

	public void OnOff()
	{
		// Clicks while either tween is playing are ignored, so a slide cannot be interrupted
		// midway.
		if(!onTween) {
			if(gameObject.activeSelf) {
				m_TweenEnd.Play(0f);
			}
			else {
				gameObject.SetActive(true);
				m_TweenStart.Play(0f);
			}
		}
	}

	public void SetAdapter(List<ChatData> adapter, bool toLast = true, float duration = 0.2f) 
	{
		m_Pool.SetAdapter(adapter, false);

		if(toLast) {
			m_Pool.ScrollToLast(duration);
		}
	}
	
	// MONOBEHAVIOUR METHODS: --------------------------------------------------

	private void Awake()
	{
		m_Pool.SetCellDataCallback<ChatData>(delegate(GameObject go, ChatData data) {
			go.GetComponent<CellMNTXChat>().SetData(data);
		});
		m_Pool.SetCellSizeCallback(delegate(int index) {
			// Sizes come from the shared m_PreCell filled with the item's data, not from a pooled
			// cell.
			m_PreCell.SetData(m_Pool.GetCellDataAt<ChatData>(index));
			return m_PreCell.CalculateSizeDelta();
		});
	}

	private void Start()
	{
		Game.main.session.MNTXChatHistory();
	}

	private void Update()
	{
		
	}
}
