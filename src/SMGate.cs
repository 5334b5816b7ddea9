/*
 * Lobby entry for one game: a click reports its game code and trial flag to the registered
 * callback, and bet text and jackpot values are updated only on non-trial gates.
 */
using UnityEngine;
using UnityEngine.UI;

public class SMGate : MonoBehaviour {
	[SerializeField] private Text m_TxtBet;

	[SerializeField] private JackpotHandler m_Jackpot;

	[SerializeField]
	[GameCodeSelectorAttribute]
	private string m_GameCode;

	[SerializeField] private bool m_Trial;

	public string gamecode {
		get { return m_GameCode; }
	}

	private ICallback.CallFunc3<string, bool> onClickCallback;

	public void DoClick() {
		if (onClickCallback != null) {
			onClickCallback (gamecode, m_Trial);
		}
	}

	public void SetOnClickCallback(ICallback.CallFunc3<string, bool> func) {
		onClickCallback = func;
	}

	public void SetJackpot(MoneyData data) {
		if (!m_Trial) {
			m_Jackpot.SetMoneyData (data);
		}
	}

	public void SetBet(string msg) {
		if (!m_Trial) {
			m_TxtBet.text = msg;
		}
	}

	/// <summary>
	/// Gives the jackpot handler this gate's game code so SMLobby-style updates can be matched to
	/// it; this runs for trial gates too.
	/// </summary>
	private void Awake() {
		m_Jackpot.gamecode = gamecode;
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
