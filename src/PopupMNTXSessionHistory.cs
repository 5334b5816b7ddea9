/*
 * Shows who bet on one dice session, in a popup. Show finds or loads the popup and calls InitData,
 * which clears both lists, resets the dice and asks the server for that session's history. The
 * reply reaches ProcessSocketData as one flat vector of integers and strings. It is cut into the
 * dice result and two row lists, one for the high pool and one for the low pool. Awake binds each
 * pool's cells to CellMNTXSessionHistory before any reply can fill them.
 */
using bem.proto;
using System.Collections.Generic;
using UIEngine.Extensions;
using UIEngine.UIPool;
using UnityEngine;
using UnityEngine.UI;
public class PopupMNTXSessionHistory : GameListener
{
	[SerializeField]
	private FrameByFrame m_Frames;
	[SerializeField]
	private Text m_TxtSession;
	[SerializeField]
	private Image[] m_ArrayDice;
	[SerializeField]
	private VerticalPoolGroup m_PoolHigh;
	[SerializeField]
	private VerticalPoolGroup m_PoolLow;
	/// <summary>
	/// Reuses the popup child with this name when it exists. Otherwise it loads the prefab and
	/// renames it to the lookup name, so later calls find and reuse that copy instead of loading
	/// another.
	/// </summary>
	public static void Show(long session)
	{
		string popupName = "PopupMNTXSessionHistory";
		Transform transformPopup = Game.main.canvasManager.transformPopup;
		Transform transform = transformPopup.Find(popupName);
		if (transform == null)
		{
			GameObject gameObject = Util.LoadPrefabWithParent("Prefabs/Game/" + popupName, transformPopup);
			gameObject.name = popupName;
			transform = gameObject.transform;
		}
		transform.gameObject.SetActive(true);
		transform.GetComponent<PopupMNTXSessionHistory>().InitData(session);
	}
	public void InitData(long session)
	{
		this.m_TxtSession.text = "#" + session;
		this.m_PoolHigh.ClearAdapter();
		this.m_PoolLow.ClearAdapter();
		this.SetDiceResult(0L);
		// The reply arrives as IService.MNTX_SESSION_HISTORY and is parsed in ProcessSocketData,
		// which fills the two pools.
		Game.main.session.MNTXSessionHistory(session, 0);
	}
	/// <summary>
	/// Casts the packed point to DicePoint. A total of zero or less hides every die image.
	/// Otherwise the first three images get the sprites "dice_" plus p1, p2 and p3, so m_ArrayDice
	/// needs at least three entries.
	/// </summary>
	private void SetDiceResult(long point)
	{
		DicePoint dicePoint = (DicePoint)point;
		if (dicePoint.total <= 0L)
		{
			for (int i = 0; i < this.m_ArrayDice.Length; i++)
			{
				Image image = this.m_ArrayDice[i];
				image.gameObject.SetActive(false);
			}
			return;
		}
		this.m_ArrayDice[0].sprite = Util.LoadSpriteHighLow("dice_" + dicePoint.p1);
		this.m_ArrayDice[0].gameObject.SetActive(true);
		this.m_ArrayDice[1].sprite = Util.LoadSpriteHighLow("dice_" + dicePoint.p2);
		this.m_ArrayDice[1].gameObject.SetActive(true);
		this.m_ArrayDice[2].sprite = Util.LoadSpriteHighLow("dice_" + dicePoint.p3);
		this.m_ArrayDice[2].gameObject.SetActive(true);
	}
	public override bool ProcessSocketData(int serviceId, byte[] data)
	{
		// Returns true only when the base class reports the data as handled. A handled
		// session-history reply still falls through to return false.
		if (base.ProcessSocketData(serviceId, data))
		{
			return true;
		}
		if (serviceId == IService.MNTX_SESSION_HISTORY)
		{
			CommonVectorValue commonVectorValue = ISocket.Parse<CommonVectorValue>(data);
			// Integer 0 is the packed dice point. Integer 4 is the high row count, and high rows
			// follow from integer 5, four integers each: time, refund, bet, win.
			this.SetDiceResult(commonVectorValue.lstIntValue[0]);
			long num = commonVectorValue.lstIntValue[1];
			long num2 = commonVectorValue.lstIntValue[2];
			long num3 = commonVectorValue.lstIntValue[3];
			int highCount = (int)commonVectorValue.lstIntValue[4];
			int intsPerRow = 4;
			int intIndex = 5;
			List<MNTXSessionHistory> lstHigh = new List<MNTXSessionHistory>();
			for (int i = 0; i < highCount; i++)
			{
				MNTXSessionHistory highRow = new MNTXSessionHistory();
				highRow.time = commonVectorValue.lstIntValue[intIndex + i * intsPerRow];
				highRow.refund = commonVectorValue.lstIntValue[intIndex + i * intsPerRow + 1];
				highRow.bet = commonVectorValue.lstIntValue[intIndex + i * intsPerRow + 2];
				highRow.win = commonVectorValue.lstIntValue[intIndex + i * intsPerRow + 3];
				// Strings hold one account per row, high rows first, so high row i uses string i.
				highRow.account = commonVectorValue.lstStringValue[i];
				lstHigh.Add(highRow);
			}
			// Example: highCount 2 puts high rows at integers 5 to 12, the low count at 13, and
			// low rows from 14. Low row j then takes its account from string 2 + j.
			intIndex += highCount * intsPerRow;
			int lowCount = (int)commonVectorValue.lstIntValue[intIndex];
			intIndex++;
			List<MNTXSessionHistory> lstLow = new List<MNTXSessionHistory>();
			for (int j = 0; j < lowCount; j++)
			{
				MNTXSessionHistory lowRow = new MNTXSessionHistory();
				lowRow.time = commonVectorValue.lstIntValue[intIndex + j * intsPerRow];
				lowRow.refund = commonVectorValue.lstIntValue[intIndex + j * intsPerRow + 1];
				lowRow.bet = commonVectorValue.lstIntValue[intIndex + j * intsPerRow + 2];
				lowRow.win = commonVectorValue.lstIntValue[intIndex + j * intsPerRow + 3];
				lowRow.account = commonVectorValue.lstStringValue[highCount + j];
				lstLow.Add(lowRow);
			}
			this.m_PoolHigh.SetAdapter<MNTXSessionHistory>(lstHigh, true);
			this.m_PoolLow.SetAdapter<MNTXSessionHistory>(lstLow, true);
		}
		return false;
	}
	/// <summary>
	/// Loads the dice sprite sheet into the frame player and shows its last frame. The cell
	/// callbacks are set here, so they exist before InitData or a reply calls SetAdapter.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		this.m_Frames.SetFrames(Util.LoadSpriteFrames("sheet_taixiu_dice"));
		this.m_Frames.GotoLastFrame();
		this.m_PoolHigh.SetCellDataCallback<MNTXSessionHistory>(delegate(GameObject go, MNTXSessionHistory data)
		{
			go.GetComponent<CellMNTXSessionHistory>().SetData(data);
		});
		this.m_PoolLow.SetCellDataCallback<MNTXSessionHistory>(delegate(GameObject go, MNTXSessionHistory data)
		{
			go.GetComponent<CellMNTXSessionHistory>().SetData(data);
		});
	}
	/// <summary>
	/// In Unity UI the last sibling draws on top, so a reopened popup covers the other popups.
	/// </summary>
	private void OnEnable()
	{
		base.transform.SetAsLastSibling();
	}
}
