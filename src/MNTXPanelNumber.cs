/*
 * Bet input panel with two button boxes, a quick box of fixed amounts and a number box of factor
 * pairs, switched by one select button. InitData builds both boxes once from the blind and an
 * optional bet list, attaching listeners that hand values to callbacks set by the owner. OK,
 * Cancel and Select forward to their callbacks when one is set. SetActive(true) always reopens on
 * the quick box.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MNTXPanelNumber : MonoBehaviour 
{
	private List<int> lstQuickFactor = new List<int>() {
		1, 5, 10, 50, 100, 500, 1000, 10000
	};
	private List<string> lstNumberFactor = new List<string>() {
		"10,1",     "10,2",     "10,3",     "10,4",
		"10,5",     "10,6",     "10,7",     "10,8",
		"10,9",     "10,0",     "1000,0",   "10,-1"
	};

	[SerializeField] private GameObject m_GoBoxQuick    = null;
	[SerializeField] private GameObject m_GoBoxNumber   = null;
	[SerializeField] private UnityEngine.UI.Text m_TxtBtnSelect = null;

	private ICallback.CallFunc2 <long>      onQuickClickCB;
	private ICallback.CallFunc3 <long, long>  onNumberClickCB;
	private ICallback.CallFunc              onSelectClickCB;
	private ICallback.CallFunc              onOKClickCB;
	private ICallback.CallFunc              onCancelClickCB;
	private bool quick;
	/// <summary>
	/// Set by the first InitData call; later calls are ignored, so listeners are attached once and
	/// the first blind stays in use.
	/// </summary>
	private bool init;

	private long blindMin = 1000;

	// GENERAL METHODS: --------------------------------------------------------

	public void DoClickSelect()
	{
		// Both boxes are hidden first, then only the one matching the new mode is shown, and the
		// button label names the other mode.
		quick = !quick;
		m_GoBoxQuick.SetActive(false);
		m_GoBoxNumber.SetActive(false);
		if(quick) {
			m_GoBoxQuick.SetActive(true);
			m_TxtBtnSelect.text = "Number";
		}
		else {
			m_GoBoxNumber.SetActive(true);
			m_TxtBtnSelect.text = "Quick";
		}
		if(onSelectClickCB != null) {
			onSelectClickCB();
		}
	}

	public void DoClickOK()
	{
		if(onOKClickCB != null) {
			onOKClickCB();
		}
	}

	public void DoClickCancel()
	{
		if(onCancelClickCB != null) {
			onCancelClickCB();
		}
	}

	public void SetOnQuickClickCallback(ICallback.CallFunc2 <long> func)
	{
		onQuickClickCB = func;
	}

	public void SetOnNumberClickCallback(ICallback.CallFunc3 <long, long> func)
	{
		onNumberClickCB = func;
	}

	public void SetOnSelectClickCallback(ICallback.CallFunc func)
	{
		onSelectClickCB = func;
	}

	public void SetOnOKClickCallback(ICallback.CallFunc func)
	{
		onOKClickCB = func;
	}

	public void SetOnCancelClickCallback(ICallback.CallFunc func)
	{
		onCancelClickCB = func;
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
		if(active) {
			// Forcing false before the toggle makes every opening land in quick mode and also
			// fires the select callback.
			quick = false;
			DoClickSelect();
		}
	}

	public bool activeSelf { get { return gameObject.activeSelf; } }

	public void InitData(long blind, List<long> lstQuickBet)
	{
		if(!init) {
			init = true;
			blindMin = blind;
			InitQuick(lstQuickBet);
			InitNumber();
		}
	}

	private void InitQuick(List<long> lstQuickBet)
	{
		int tot = m_GoBoxQuick.transform.childCount;
		int cnt = lstQuickFactor.Count;
		for(int i=0; i<tot; i++) {
			Transform tra = m_GoBoxQuick.transform.GetChild(i);
			// A positive bet from the list is used first; otherwise the first eight children fall
			// back to blind times a factor, e.g. blind 100 at index 3 gives 100 * 50 = 5000.
			// Children left with no positive bet are hidden.
			long bet = i < lstQuickBet.Count ? lstQuickBet[i] : 0;
			if(bet <= 0 && i < cnt) {
				bet = blindMin * lstQuickFactor[i];
			}
			if(bet > 0) {
				tra.gameObject.SetActive(true);
				
				UnityEngine.UI.Button btn = tra.GetComponent<UnityEngine.UI.Button>();
				tra.GetComponentInChildren<UnityEngine.UI.Text>(true).text = Util.FormatKoinAndRoundUp(bet, blindMin);
				// bet is declared inside the loop, so each listener keeps its own amount.
				btn.onClick.AddListener(delegate() {
					if(onQuickClickCB != null) {
						onQuickClickCB(bet);
					}
				});
			}
			else {
				tra.gameObject.SetActive(false);
			}
		}
	}

	private void InitNumber()
	{
		int tot = m_GoBoxNumber.transform.childCount;
		int cnt = lstNumberFactor.Count;
		for(int i=0; i<tot; i++) {
			Transform tra = m_GoBoxNumber.transform.GetChild(i);
			if(i < cnt) {
				tra.gameObject.SetActive(true);
				
				UnityEngine.UI.Button btn = tra.GetComponent<UnityEngine.UI.Button>();
				// Each entry splits at the comma into two longs for the number callback, e.g.
				// "1000,0" gives 1000 and 0; a part that fails to parse stays 0.
				string[] arr = lstNumberFactor[i].Split(',');
				long bet = 0;
				long.TryParse(arr[0], out bet);
				long part = 0;
				long.TryParse(arr[1], out part);
				btn.onClick.AddListener(delegate() {
					if(onNumberClickCB != null) {
						onNumberClickCB(bet, part);
					}
				});
			}
			else {
				tra.gameObject.SetActive(false);
			}
		}
	}

	// MONOBEHAVIOUR METHODS: --------------------------------------------------

	private void Start()
	{
		
	}

	private void Update()
	{
		
	}
}
