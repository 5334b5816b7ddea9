using System.Collections.Generic;
using UnityEngine;
using bem.proto;
using UIEngine.UIPool;

public class PopupInbox : GameListener 
{
	[SerializeField] private UnityEngine.UI.Text m_TxtPage  = null;
	[SerializeField] private GameObject          m_GoPrev   = null;
	[SerializeField] private GameObject          m_GoNext   = null;
	[SerializeField] private VerticalPoolGroup   m_Pool     = null;

	private List<InboxData> adapter = new List<InboxData>();
	private int pageNow = -1;

	// EVENT METHODS: ----------------------------------------------------------

	public void DoClickPrev()
	{
		Game.main.session.GetInbox(pageNow - 1);
	}

	public void DoClickNext()
	{
		Game.main.session.GetInbox(pageNow + 1);
	}

	// SOCKET DATA METHODS: ----------------------------------------------------

	public override bool ProcessSocketData(int serviceId, byte[] data)
	{
		if(base.ProcessSocketData(serviceId, data)) {
			return true;
		}

		if(serviceId == 12) {
			ListMessageResponse packet = ISocket.Parse <ListMessageResponse>(data);
			// total is compared with page: total 5, page 3 gives 2, so Next stays visible.
			int countNext = packet.total - packet.page;
			// A response for the page already shown is ignored.
			if(packet.page != pageNow) {
				pageNow = packet.page;
				m_TxtPage.text = "" + pageNow;
				m_GoPrev.SetActive(pageNow > 1);
				m_GoNext.SetActive(countNext > 0);
				adapter.Clear();
				foreach(Message each in packet.lstMessage) {
					InboxData mail = new InboxData();
					mail.id = each.id;
					mail.title = each.title;
					mail.content = each.message;
					mail.time = each.date;
					mail.status = each.status;
					// sender is '@'-separated: username, screen name, type, then fields that
					// depend on the type.
					string[] arrz = each.sender.Split('@');
					mail.fromUsername = arrz[0];
					mail.fromScreenname = arrz[1];
					if(string.IsNullOrEmpty(mail.fromScreenname)) {
						mail.fromScreenname = mail.fromUsername;
					}
					// If the type fails to parse it becomes 0, and no extra fields are read.
					int.TryParse(arrz[2], out mail.type);
					if(mail.type == 2) {
						mail.issuer = arrz[3];
						mail.cardSerial = arrz[4];
						mail.cardCode = arrz[5];
						mail.cardValue = arrz[6];
					}
					else if(mail.type == 3) {
						mail.giftId = arrz[3];
					}
					adapter.Add(mail);
				}
				m_Pool.SetAdapter(adapter, true);
			}
		}

		return false;
	}

	// MONOBEHAVIOUR METHODS: --------------------------------------------------

	protected override void Awake()
	{
		base.Awake();

		m_Pool.SetCellDataCallback <InboxData>(delegate(GameObject go, InboxData data) {
			CellInbox cell = go.GetComponent <CellInbox>();
			cell.SetOnDeleteMailCallback(delegate(long id) {
				bool find = false;
				for(int i=0; i<adapter.Count; i++) {
					if(adapter[i].id == id) {
						adapter.RemoveAt(i);
						find = true;
						break;
					}
				}
				if(find) {
					m_Pool.SetAdapter(adapter, false);
				}
			});
			cell.SetOnMarkMailReadCallback(delegate(long id) {
				bool find = false;
				for(int i=0; i<adapter.Count; i++) {
					InboxData data1 = adapter[i];
					if(data1.id == id) {
						data1.status = 1;
						find = true;
						break;
					}
				}
				if(find) {
					m_Pool.SetAdapter(adapter, false);
				}
			});
			cell.SetOnTopupCallback(delegate(long id) {
				bool find = false;
				for(int i=0; i<adapter.Count; i++) {
					InboxData data1 = adapter[i];
					if(data1.id == id) {
						// Setting -1 takes the entry out of the type 2 card case.
						data1.type = -1;
						find = true;
						break;
					}
				}
				if(find) {
					m_Pool.SetAdapter(adapter, false);
				}
			});
			cell.SetData(data);
		});
	}

	private void OnEnable()
	{
		// Dung o cuoi cung
		transform.SetAsLastSibling();
		// Request
		adapter.Clear();
		m_Pool.ClearAdapter();
		// The reset to -1 keeps the page 1 response from being ignored as a repeat after the popup
		// reopens.
		pageNow = -1;
		Game.main.session.GetInbox(1);
	}

	public static void Show()
	{
		string tempName = "PopupInbox";
		Transform canvas = Game.main.canvasManager.transformPopup;
		Transform temp = canvas.Find(tempName);
		if(temp == null) {
			GameObject newTemp = Util.LoadPrefabWithParent("Prefabs/Home/" + tempName, canvas);
			newTemp.name = tempName;
			temp = newTemp.transform;
		}
		temp.gameObject.SetActive(true);
	}
}
