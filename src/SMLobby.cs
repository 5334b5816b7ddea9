/*
 * Sends each jackpot money update to every handler with a matching game code and ignores null
 * data.
 */
using UnityEngine;
using UnityEngine.UI;

public class SMLobby : GameLobby {

	[SerializeField] private JackpotHandler[] m_ArrayJackpot;

	public override void SetMoney (MoneyData data) {
		if (data == null) {
			return;
		}
		foreach (JackpotHandler jp in m_ArrayJackpot) {
			if (jp.gamecode.Equals (data.gamecode)) {
				jp.SetMoneyData (data);
			}
		}
	}
}
