/*
 * Shows event leaderboards under three tabs: daily, global and guide. InitData lists the event's
 * day timestamps and opens the daily tab on the latest day, with the win list selected, then asks
 * for the guide text. The daily and global tabs both request IService.MNTX_TOP_EVENT, and each
 * reply refills adapterWin and adapterLose. SetTop shows whichever list topNow selects, so
 * switching between win and lose reuses the cached lists without a new request. Prev and Next move
 * one day through lstTime.
 */
using bem.proto;
using System.Collections.Generic;
using UIEngine.Extensions;
using UIEngine.UIPool;
using UnityEngine;
using UnityEngine.UI;
public class PopupMNTXTopEvent : GameListener
{
	/// <summary>
	/// DoTabClick compares these ids with each tab's ParseIdToInt, so the tab buttons' ids must
	/// parse to 0, 1 and 2.
	/// </summary>
	public const int TAB_DAILY = 0;
	public const int TAB_GLOBAL = 1;
	public const int TAB_GUIDE = 2;
	private const int TOP_LOSE = 0;
	private const int TOP_WIN = 1;
	[SerializeField]
	private Text m_TxtTitle;
	[SerializeField]
	private Text m_TxtTopWin;
	[SerializeField]
	private Text m_TxtTopLose;
	[SerializeField]
	private Text m_TxtGuide;
	[SerializeField]
	private Text m_TxtDate;
	[SerializeField]
	private GameObject m_GoBoxTop;
	[SerializeField]
	private GameObject m_GoBoxGuide;
	[SerializeField]
	private GameObject m_GoBoxPage;
	[SerializeField]
	private GameObject m_GoPrev;
	[SerializeField]
	private GameObject m_GoNext;
	[SerializeField]
	private Transform m_GroupTab;
	[SerializeField]
	private VerticalPoolGroup m_Pool;
	/// <summary>
	/// Index into lstTime of the day shown. GetTopEventDaily clamps it to 0 through Count - 1.
	/// </summary>
	private int lastIdxTime;
	private List<ButtonOnOff> lstTab = new List<ButtonOnOff>();
	private List<long> lstTime = new List<long>();
	/// <summary>
	/// -1 means nothing is selected, so the first DoTabClick or DoClickTop call passes its same-id
	/// check.
	/// </summary>
	private int tabNow = -1;
	private int topNow = -1;
	private List<MNTXTopEvent> adapterWin = new List<MNTXTopEvent>();
	private List<MNTXTopEvent> adapterLose = new List<MNTXTopEvent>();
	public void DoClickPrev()
	{
		this.GetTopEventDaily(this.lastIdxTime - 1);
	}
	public void DoClickNext()
	{
		this.GetTopEventDaily(this.lastIdxTime + 1);
	}
	/// <summary>
	/// Repeating the current choice does nothing. The chosen label turns white and the other grey,
	/// then SetTop redraws from the cached lists. An id other than 0 or 1 leaves the colours
	/// unchanged, and SetTop clears the pool.
	/// </summary>
	public void DoClickTop(int id)
	{
		if (this.topNow == id)
		{
			return;
		}
		this.topNow = id;
		if (id == TOP_WIN)
		{
			this.m_TxtTopWin.color = Color.white;
			this.m_TxtTopLose.color = new Color(0.5f, 0.5f, 0.5f);
		}
		else if (id == TOP_LOSE)
		{
			this.m_TxtTopWin.color = new Color(0.5f, 0.5f, 0.5f);
			this.m_TxtTopLose.color = Color.white;
		}
		this.SetTop();
	}
	/// <summary>
	/// Turns every tab off, then turns on the one whose id matches. All boxes are hidden before the
	/// chosen tab shows its own.
	/// </summary>
	private void DoTabClick(int id)
	{
		if (this.tabNow == id)
		{
			return;
		}
		this.tabNow = id;
		foreach (ButtonOnOff tab in this.lstTab)
		{
			tab.TurnOff();
			if (tab.ParseIdToInt() == id)
			{
				tab.TurnOn();
			}
		}
		this.m_GoBoxTop.SetActive(false);
		this.m_GoBoxGuide.SetActive(false);
		this.m_GoBoxPage.SetActive(false);
		if (id == TAB_DAILY)
		{
			this.m_GoBoxTop.SetActive(true);
			this.m_GoBoxPage.SetActive(true);
			this.m_Pool.ClearAdapter();
			// Reloads the day at lastIdxTime. InitData sets that to the last day before calling
			// here.
			this.GetTopEventDaily(this.lastIdxTime);
			return;
		}
		if (id == TAB_GLOBAL)
		{
			this.m_GoBoxTop.SetActive(true);
			this.m_Pool.ClearAdapter();
			// Global requests type 1 with a time of -1. Its reply fills the same win and lose
			// lists as the daily one.
			Game.main.session.MNTXTopEvent(1, -1L);
			return;
		}
		if (id == TAB_GUIDE)
		{
			// The guide tab sends nothing, because its text comes from the guide request in
			// InitData.
			this.m_GoBoxGuide.SetActive(true);
		}
	}
	/// <summary>
	/// With no days both arrows are hidden and nothing is sent. Example with 7 days: index -1
	/// becomes 0 and hides Prev, and index 9 becomes 6 and hides Next. With a single day both
	/// arrows are hidden.
	/// </summary>
	private void GetTopEventDaily(int idxTime)
	{
		int count = this.lstTime.Count;
		if (count <= 0)
		{
			this.m_GoPrev.SetActive(false);
			this.m_GoNext.SetActive(false);
			return;
		}
		this.m_GoPrev.SetActive(true);
		this.m_GoNext.SetActive(true);
		if (idxTime <= 0)
		{
			idxTime = 0;
			this.m_GoPrev.SetActive(false);
		}
		if (idxTime >= count - 1)
		{
			idxTime = count - 1;
			this.m_GoNext.SetActive(false);
		}
		this.lastIdxTime = idxTime;
		long dayStart = this.lstTime[idxTime];
		this.m_TxtDate.text = ITimer.FormatTimeStampToLocalTime(dayStart, "dd/MM/yyy", "");
		// lstTime is in seconds, so the day start is sent multiplied by 1000, as milliseconds,
		// with type 0.
		Game.main.session.MNTXTopEvent(0, dayStart * 1000L);
	}
	private void SetTop()
	{
		if (this.topNow == TOP_WIN)
		{
			this.m_Pool.SetAdapter<MNTXTopEvent>(this.adapterWin, true);
			return;
		}
		if (this.topNow == TOP_LOSE)
		{
			this.m_Pool.SetAdapter<MNTXTopEvent>(this.adapterLose, true);
		}
		else
		{
			this.m_Pool.ClearAdapter();
		}
	}
	public void InitData(long secondsStart, long secondsEnd)
	{
		this.m_TxtTitle.text = "EVENT ".StringColor("#ff0") + ITimer.FormatTimeStampToLocalTime(secondsStart, "dd/MM/yyy", "") + " - " + ITimer.FormatTimeStampToLocalTime(secondsEnd, "dd/MM/yyyy", "");
		this.lstTime.Clear();
		// Steps 86400 seconds, one day, from start to end. This list is replaced before DoTabClick
		// runs, because the daily request reads it.
		this.lstTime = ITimer.GetTimeStampRangeInSeconds(secondsStart, secondsEnd, 86400L, true);
		this.lastIdxTime = this.lstTime.Count - 1;
		// A new showing selects the daily tab again, even when it is still selected.
		this.tabNow = -1;
		this.DoTabClick(TAB_DAILY);
		this.DoClickTop(TOP_WIN);
		Game.main.session.MNTXTopEventGuide();
	}
	/// <summary>
	/// Integer 1 is the win count, and win rows follow from integer 2, four integers each: userId,
	/// countSession, money, dateCreated. After them come the lose count and the lose rows. Strings
	/// hold one account per row, wins first.
	/// </summary>
	public override bool ProcessSocketData(int serviceId, byte[] data)
	{
		if (base.ProcessSocketData(serviceId, data))
		{
			return true;
		}
		switch (serviceId)
		{
		case IService.MNTX_TOP_EVENT:
		{
			CommonVectorValue commonVectorValue = ISocket.Parse<CommonVectorValue>(data);
			long num = commonVectorValue.lstIntValue[0];
			int winCount = (int)commonVectorValue.lstIntValue[1];
			int intsPerRow = 4;
			int stringsPerRow = 1;
			int intIndex = 2;
			int stringIndex = 0;
			int rank = 1;
			this.adapterWin.Clear();
			for (int i = 0; i < winCount; i++)
			{
				MNTXTopEvent winRow = new MNTXTopEvent();
				// Rank comes from the row's position, starting at 1, and restarts at 1 for the
				// lose list.
				winRow.rank = rank;
				rank++;
				winRow.userId = commonVectorValue.lstIntValue[intIndex + i * intsPerRow];
				winRow.countSession = commonVectorValue.lstIntValue[intIndex + i * intsPerRow + 1];
				winRow.money = commonVectorValue.lstIntValue[intIndex + i * intsPerRow + 2];
				winRow.dateCreated = commonVectorValue.lstIntValue[intIndex + i * intsPerRow + 3];
				winRow.account = commonVectorValue.lstStringValue[stringIndex + i * stringsPerRow];
				this.adapterWin.Add(winRow);
			}
			rank = 1;
			// Example: winCount 3 puts win rows at integers 2 to 13 and the lose count at 14. Lose
			// rows start at integer 15, and lose accounts start at string 3.
			stringIndex += winCount * stringsPerRow;
			intIndex += winCount * intsPerRow;
			int loseCount = (int)commonVectorValue.lstIntValue[intIndex];
			intIndex++;
			this.adapterLose.Clear();
			for (int j = 0; j < loseCount; j++)
			{
				MNTXTopEvent loseRow = new MNTXTopEvent();
				loseRow.rank = rank;
				rank++;
				loseRow.userId = commonVectorValue.lstIntValue[intIndex + j * intsPerRow];
				loseRow.countSession = commonVectorValue.lstIntValue[intIndex + j * intsPerRow + 1];
				loseRow.money = commonVectorValue.lstIntValue[intIndex + j * intsPerRow + 2];
				loseRow.dateCreated = commonVectorValue.lstIntValue[intIndex + j * intsPerRow + 3];
				loseRow.account = commonVectorValue.lstStringValue[stringIndex + j * stringsPerRow];
				this.adapterLose.Add(loseRow);
			}
			// Daily and global replies share this case, so the latest reply replaces whatever list
			// is shown.
			this.SetTop();
			break;
		}
		case IService.MNTX_TOP_EVENT_GUIDE:
		{
			CommonString commonString = ISocket.Parse<CommonString>(data);
			this.m_TxtGuide.text = commonString.value;
			break;
		}
		}
		return false;
	}
	protected override void Awake()
	{
		base.Awake();
		this.lstTab.Clear();
		// Collects every ButtonOnOff child of m_GroupTab. buttonOnOff is declared inside the loop,
		// so each callback captures its own button and uses that button's parsed id.
		foreach (Transform transform in this.m_GroupTab)
		{
			ButtonOnOff buttonOnOff = transform.GetComponent<ButtonOnOff>();
			buttonOnOff.SetOnClickCallback(delegate(string id)
			{
				this.DoTabClick(buttonOnOff.ParseIdToInt());
			});
			this.lstTab.Add(buttonOnOff);
		}
		this.m_Pool.SetCellDataCallback<MNTXTopEvent>(delegate(GameObject go, MNTXTopEvent data)
		{
			go.GetComponent<CellMNTXTopEvent>().SetData(data);
		});
	}
	private void OnEnable()
	{
		base.transform.SetAsLastSibling();
	}
	public static void Show(long secondsStart, long secondsEnd)
	{
		string popupName = "PopupMNTXTopEvent";
		Transform transformPopup = Game.main.canvasManager.transformPopup;
		Transform transform = transformPopup.Find(popupName);
		if (transform == null)
		{
			GameObject gameObject = Util.LoadPrefabWithParent("Prefabs/Game/" + popupName, transformPopup);
			gameObject.name = popupName;
			transform = gameObject.transform;
		}
		transform.gameObject.SetActive(true);
		// InitData runs on every Show, so reopening resets the days, the tab and the top choice.
		transform.GetComponent<PopupMNTXTopEvent>().InitData(secondsStart, secondsEnd);
	}
}
