/*
 * Paged inbox popup that requests a page from the session and rebuilds a pooled list when the
 * GET_INBOX reply arrives. Each message's sender string is split into sender names, a type and
 * type-specific fields. Cell callbacks for delete, mark-read and top-up edit the local adapter and
 * rebind the pool without a new request. OnEnable resets the state and asks for page 1 each time
 * the popup opens.
 */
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
		// No bounds check here; Prev and Next are only shown when the last reply has a
		// neighbouring page.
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

		if(serviceId == IService.GET_INBOX) {
			ListMessageResponse packet = ISocket.Parse <ListMessageResponse>(data);
			// total - page counts remaining pages, e.g. total 5 and page 3 gives 2 and shows Next,
			// while page 5 gives 0 and hides it.
			int countNext = packet.total - packet.page;
			// A reply for the page already shown is ignored, which is why OnEnable resets pageNow
			// to -1.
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
					// Sender layout split by '@': username, screen name (empty falls back to
					// username), type, then card issuer, serial, code and value for cash-out, or a
					// gift id for received gifts.
					string[] senderParts = each.sender.Split('@');
					mail.fromUsername = senderParts[0];
					mail.fromScreenname = senderParts[1];
					if(string.IsNullOrEmpty(mail.fromScreenname)) {
						mail.fromScreenname = mail.fromUsername;
					}
					int.TryParse(senderParts[2], out mail.type);
					if(mail.type == InboxData.TYPE_CASHOUT_OK) {
						mail.issuer = senderParts[3];
						mail.cardSerial = senderParts[4];
						mail.cardCode = senderParts[5];
						mail.cardValue = senderParts[6];
					}
					else if(mail.type == InboxData.TYPE_RECEIVE_GIFT) {
						mail.giftId = senderParts[3];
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
				// Only the first entry with the id is removed, and the pool is rebound only when
				// one was found.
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
					InboxData mail = adapter[i];
					if(mail.id == id) {
						mail.status = (int)MailStatus.READ;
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
					InboxData mail = adapter[i];
					if(mail.id == id) {
						mail.type = InboxData.TYPE_NONE;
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
		pageNow = -1;
		Game.main.session.GetInbox(1);
	}

	public static void Show()
	{
		string popupName = "PopupInbox";
		Transform canvas = Game.main.canvasManager.transformPopup;
		Transform trans = canvas.Find(popupName);
		if(trans == null) {
			GameObject go = Util.LoadPrefabWithParent("Prefabs/Home/" + popupName, canvas);
			go.name = popupName;
			trans = go.transform;
		}
		trans.gameObject.SetActive(true);
	}
}
