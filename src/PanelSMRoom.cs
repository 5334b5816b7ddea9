/*
 * Slot room screen with one gate per child of m_GroupGate, each showing its bet and jackpot. Awake
 * collects the gates and wires their clicks before Start fills balance, bets and jackpots, and
 * Update refreshes the balance every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelSMRoom : MonoBehaviour 
{
	[SerializeField] private UnityEngine.UI.Text    m_TxtRoom    = null;
	[SerializeField] private BoxMoney               m_BoxMoney   = null;
	
	[SerializeField] private Transform              m_GroupGate  = null;
	
	protected List<SMGate> lstGate = new List<SMGate>();

	// GENERAL METHODS: --------------------------------------------------------

	public void DoClickBack()
	{
		Game.main.session.LeaveRoom();
		Game.main.LoadScene("HomeScene", null);
	}

	public void SetJackpot()
	{
		foreach(SMGate gate in lstGate) {
			MoneyData jackpot = GameData.main.GetJackpotFromCode(gate.gamecode);
			gate.SetJackpot(jackpot);
		}
	}

	public void SetBet()
	{
		// The config is looked up by the parent game code while each bet uses the gate's own code;
		// with no config the labels stay unchanged.
		SMConfigData config = GameData.main.GetSMConfigDataFromCode(GameData.main.gamecodeParent);
		if(config != null) {
			foreach(SMGate gate in lstGate) {
				long bet = config.GetBet(gate.gamecode).money;
				gate.SetBet("BET: " + Util.FormatKoinK(bet));
			}
		}
	}
	
	// MONOBEHAVIOUR METHODS: --------------------------------------------------

	private void Awake()
	{
		lstGate.Clear();
		foreach(Transform tra in m_GroupGate) {
			SMGate gate = tra.GetComponent<SMGate>();
			gate.SetOnClickCallback(delegate(string gamecode, bool trial) {
				// The chosen child code and demo flag are stored in GameData before the request,
				// which itself only carries the parent code.
				GameData.main.gamecodeChild = gamecode;
				GameData.main.playDemo = trial;
				Game.main.session.RequestTablePartByPart(GameData.main.gamecodeParent, null);
			});
			lstGate.Add(gate);
		}
	}

	private void Start()
	{
		this.m_BoxMoney.SetMoney(GameData.main.GetBalance());
		SetBet();
		SetJackpot();
	}

	private void Update()
	{
		GameData.main.UpdateBalanceUI(m_BoxMoney);
	}
}
