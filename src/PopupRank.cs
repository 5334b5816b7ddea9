/*
 * Shows a paged ranking. OnEnable forgets the current page and asks for page 0, and Prev and Next
 * ask for the neighbouring pages. The view changes only when a GET_RANK reply for a different page
 * arrives. That reply sets the 1-based page label, the arrows and the rows.
 */
using bem.proto;
using System.Collections.Generic;
using UIEngine.UIPool;
using UnityEngine;
public class PopupRank : GameListener
{
	[SerializeField]
	private GameObject m_GoPrev;
	[SerializeField]
	private GameObject m_GoNext;
	[SerializeField]
	private UnityEngine.UI.Text m_TxtPage;
	[SerializeField]
	private VerticalPoolGroup m_Pool;
	private int pageNow = -1;
	public static void Show()
	{
		string popupName = "PopupRank";
		Transform transformPopup = Game.main.canvasManager.transformPopup;
		Transform transform = transformPopup.Find(popupName);
		if (transform == null)
		{
			GameObject gameObject = Util.LoadPrefabWithParent("Prefabs/Home/" + popupName, transformPopup);
			gameObject.name = popupName;
			transform = gameObject.transform;
		}
		transform.gameObject.SetActive(true);
	}
	/// <summary>
	/// Hidden on page 0, so Prev keeps requests from going below page 0.
	/// </summary>
	public void DoClickPrev()
	{
		Game.main.session.GetRank(this.pageNow - 1, "");
	}
	public void DoClickNext()
	{
		Game.main.session.GetRank(this.pageNow + 1, "");
	}
	public override bool ProcessSocketData(int serviceId, byte[] data)
	{
		if (base.ProcessSocketData(serviceId, data))
		{
			return true;
		}
		if (serviceId == IService.GET_RANK)
		{
			CommonVectorValue commonVectorValue = ISocket.Parse<CommonVectorValue>(data);
			int page = (int)commonVectorValue.lstIntValue[0];
			int remain = (int)commonVectorValue.lstIntValue[1];
			// A reply for the page already shown is ignored, so the pool is not rebuilt.
			if (page != this.pageNow)
			{
				this.pageNow = page;
				this.m_TxtPage.text = string.Empty + (this.pageNow + 1);
				// Next stays visible only while the reply reports remaining entries above zero.
				this.m_GoPrev.SetActive(this.pageNow > 0);
				this.m_GoNext.SetActive(remain > 0);
				// Integer 0 is the page and integer 1 the remaining count. Rows follow from
				// integer 2, two integers each: rank and money. The row count is the number of
				// account strings. Example: 3 accounts read integers 2 to 7.
				int intsPerRow = 2;
				int count = commonVectorValue.lstStringValue.Count;
				List<RankData> lstRank = new List<RankData>();
				for (int i = 0; i < count; i++)
				{
					RankData rankData = new RankData();
					rankData.rank = commonVectorValue.lstIntValue[2 + i * intsPerRow];
					rankData.money = commonVectorValue.lstIntValue[2 + i * intsPerRow + 1];
					rankData.account = commonVectorValue.lstStringValue[i];
					lstRank.Add(rankData);
				}
				this.m_Pool.SetAdapter<RankData>(lstRank, true);
			}
		}
		return false;
	}
	protected override void Awake()
	{
		base.Awake();
		this.m_Pool.SetCellDataCallback<RankData>(delegate(GameObject go, RankData data)
		{
			go.GetComponent<CellRank>().SetData(data);
		});
	}
	private void OnEnable()
	{
		base.transform.SetAsLastSibling();
		// Every open requests the first page, and its reply is drawn.
		this.pageNow = -1;
		Game.main.session.GetRank(0, "");
	}
}
