/*
 * One pickable bottle in a minigame: a click reports its id to the callback, Open marks it opened
 * and disables its button, and DoReset makes it pickable again with empty money text.
 */
using UnityEngine;
using UnityEngine.UI;

public class SMMinigameBottle : MonoBehaviour {
	[SerializeField] protected Button m_Button;

	[SerializeField] protected SpineHandler m_SpineBottle;

	[SerializeField] protected Text m_TxtMoney;

	[SerializeField] protected int m_Id;
	public int id {
		get { return m_Id;}
		set { m_Id = value; }
	}

	protected ICallback.CallFunc2<int> callback;
	protected bool opened;

	public void DoClick() {
		if (callback != null) {
			callback (id);
		}
	}

	public bool CheckOpened() {
		return opened;
	}

	public void SetCallback(ICallback.CallFunc2<int> func) {
		callback = func;
	}

	/// <summary>
	/// The base ignores result and win; overrides can use them.
	/// </summary>
	public virtual void Open(int result, string win) {
		opened = true;
		m_Button.interactable = false;
	}

	public virtual void DoReset() {
		opened = false;
		m_Button.interactable = true;
		m_TxtMoney.text = "";
	}
}
