/*
 * Drives the in-game shop end to end, from the client's UI to the test server. Each test logs in
 * under its own username and opens PopupShop on one option. It then clicks and types through
 * World.Run and waits with World.Until for the toast, confirm popup or balance that the server's
 * reply brings. Client-side results are read from GameData.main. Server-side results are read from
 * World.server under its gate lock, and only one test changes the server's shop switches, putting
 * them back in a finally block.
 */
using System.Linq;
using System.Text.Json;
using GameServer;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
	/// <summary>
	/// The balance every new account starts with on the test server; the expected balances below
	/// are offsets from it.
	/// </summary>
	const long START = Server.START_BALANCE;

	/// <summary>Logs in as a player would and opens the shop on the option once the shop's configs are in.</summary>
	static void Open(string username, string option)
	{
		World.Login(username, "secret1");
		// Show picks its panels from shopConfig and moreConfig, so it is only called once the
		// cashout item list has arrived; calling it earlier would test the fallback rather than
		// the requested option.
		World.Until(() => GamePrefs.isLoggedIn && GameData.main.shopConfig.lstItemCashout.Count > 0);
		World.Run("call PopupShop.Show " + option);
	}

	static long ServerBalance(string username)
	{
		// The server mutates users from its own thread, so reads of its state take the same gate
		// it uses.
		lock (World.server.gate)
			return World.server.users[username].balance;
	}

	static void Notice(string text)
	{
		// Waits for the confirm popup to show exactly this text, then presses its first button so
		// the popup is gone before the next step.
		World.Until(() => World.Text("PopupConfirm/m_TxtContent") == text);
		World.Run("click PopupConfirm DoClickBtn1");
	}

	static void Toast(string text)
	{
		// Only waits for the toast text; nothing is clicked.
		World.Until(() => World.Text("Toast/m_TxtContent") == text);
	}

	[Fact]
	public void ShopOpensOnlyOnTabsTheConfigsAllowElseOnTopup()
	{
		// Cashout and Giftcode are allowed by the default configs, so each option opens its own
		// panel and hides the others.
		Open("shoptabs", "Cashout");
		Assert.True(World.Active("PanelCashout") && !World.Active("PanelTopup"));
		World.Run("call PopupShop.Show Giftcode");
		Assert.True(World.Active("PanelGiftcode") && !World.Active("PanelCashout"));
		// An option that names no panel falls back to Top-up, showing the card tab and the in-app
		// purchase box.
		World.Run("call PopupShop.Show Nowhere");
		Assert.True(World.Active("PanelTopup") && World.Active("TabCard") && World.Active("BoxIap"));

		// Switches off the server's payment, cashout and transfers, so the configs sent on the
		// next login forbid those tabs.
		World.server.payment = 0;
		World.server.cashoutOn = World.server.transfersOn = false;
		try
		{
			Open("shoptabs", "Topup");
			// The transfers flag is waited on separately because it comes in moreConfig, which can
			// arrive after the shop config that Open waits for.
			World.Until(() => !GameData.main.moreConfig.isTransfersOn);
			foreach (string option in new[] { "Cashout", "Giftcode" })
			{
				World.Run("call PopupShop.Show " + option);
				Assert.True(World.Active("PanelTopup") && !World.Active("PanelCashout") && !World.Active("PanelGiftcode"));
			}
			// With payment off, the card tab and the top-up action panel are hidden as well,
			// leaving Top-up as a bare panel.
			Assert.False(World.Active("TabCard") || World.Active("PanelTopup/m_PanelAction"));
		}
		finally
		{
			// World.server is shared by every test, so the switches are put back even when an
			// assert above fails.
			World.server.payment = 0x301;
			World.server.cashoutOn = World.server.transfersOn = true;
		}
	}

	[Fact]
	public void CardTopUpSendsTheChosenCardAndShowsTheReply()
	{
		Open("shopcard", "Topup");
		World.Run("click TabCard DoClick");
		// Both dropdowns are set to index 2; the server's reply credits 50000 for that card, which
		// the balance check below confirms.
		World.Run("click BoxTopupCard/m_SelectCardType set_value 2");
		World.Run("click BoxTopupCard/m_SelectCardValue set_value 2");
		World.Run("type BoxTopupCard/m_InputCardCode 1234");
		World.Run("type BoxTopupCard/m_InputCardSerial 5678");
		World.Run("click BoxTopupCard DoClickTopup");
		Notice("Top-up of 50000 accepted");
		Assert.Equal(START + 50000, GameData.main.GetBalance());
		// A successful top-up clears the card code field.
		Assert.Equal("", World.host.Find("BoxTopupCard/m_InputCardCode").GetComponent<UnityEngine.UI.InputField>().text);
	}

	[Fact]
	public void CardTopUpWithAFieldMissingIsRefusedBeforeSending()
	{
		Open("shopcardmiss", "Topup");
		World.Run("click TabCard DoClick");
		// Each press checks the next field in a fixed order, type, value, code and serial, and
		// toasts about the first one that is missing.
		World.Run("click BoxTopupCard DoClickTopup");
		Toast("Select a Card Type");
		World.Run("click BoxTopupCard/m_SelectCardType set_value 1");
		World.Run("click BoxTopupCard DoClickTopup");
		Toast("Select a Card Value");
		World.Run("click BoxTopupCard/m_SelectCardValue set_value 1");
		World.Run("click BoxTopupCard DoClickTopup");
		Toast("Provide a Card Code");
		World.Run("type BoxTopupCard/m_InputCardCode 1234");
		World.Run("click BoxTopupCard DoClickTopup");
		Toast("Provide a Card Serial");
		// No loading overlay means no request was sent.
		Assert.False(World.Active("m_GoLoading"));
		// The wait gives any stray request time to reach the server before its balance is checked.
		World.Wait(0.5f);
		Assert.Equal(START, ServerBalance("shopcardmiss"));
	}

	[Fact]
	public void StorePurchaseIsUnpaidAndAnAcceptedReceiptIsRefusedByTheServer()
	{
		Open("shopiap", "Topup");
		// The purchase box holds five product cells.
		Assert.Equal(5, World.host.Find("BoxIap/m_Pool/m_Content").transform.childCount);
		World.Run("click CellIAP(Clone) DoClick");
		Assert.True(World.Active("m_GoLoading"));
		World.Until(() => !World.Active("m_GoLoading"));
		Assert.False(Game.main.IAP.isPurchaseInProgress);

		string json = JsonSerializer.Serialize(new { purchaseToken = "t1" });
		// The receipt is nested JSON: an outer object whose Payload is a serialized object whose
		// json field is a serialized object holding purchaseToken.
		StoreStandIn.CompleteNextPurchase(JsonSerializer.Serialize(new { Payload = JsonSerializer.Serialize(new { json }) }));
		World.Run("click CellIAP(Clone) DoClick");
		// The store accepts the purchase, but the server refuses the receipt and the balance stays
		// at START.
		Toast("The purchase could not be verified");
		Assert.Equal(START, ServerBalance("shopiap"));
	}

	[Fact]
	public void GiftCodeFromThePanelAndTheTopUpBoxIsRedeemedOnceAndEmptyIsRefused()
	{
		Open("shopgift", "Giftcode");
		// Sending with an empty field is refused on the client with a toast.
		World.Run("click PanelGiftcode DoSend");
		Toast("Provide a Giftcode");
		World.Run("type PanelGiftcode/m_InputGiftcode WELCOME");
		World.Run("click PanelGiftcode DoSend");
		Notice("Gift code accepted: +20000");
		Assert.Equal(START + 20000, GameData.main.GetBalance());

		World.Run("call PopupShop.Show Topup");
		World.Run("click TabCard DoClick");
		// The same code sent again from the Top-up box's own gift code field is refused by the
		// server.
		World.Run("type BoxTopupGiftcode/m_InputGiftcode WELCOME");
		World.Run("click BoxTopupGiftcode DoSend");
		Toast("This gift code has already been used");
		// This second send toasts about an empty field, so the box clears its field after the
		// refused send.
		World.Run("click BoxTopupGiftcode DoSend");
		Toast("Provide a Giftcode");
	}

	[Fact]
	public void CardCashOutIsConfirmedThenTakenAndRefusedPastTheBalance()
	{
		Open("shopcashcard", "Cashout");
		World.Run("click BoxCashoutCard/m_SelectCardValue set_value 2");
		// Choosing only a value already shows its rate: index 2 costs 60,000 coins.
		Assert.Equal("60,000", World.Text("BoxCashoutCard/m_TextRate"));
		World.Run("click BoxCashoutCard/m_SelectCardType set_value 2");
		// Card type index 2 has no rate for that value, so it shows 0 and the cashout press is
		// refused as if no value were chosen.
		Assert.Equal("0", World.Text("BoxCashoutCard/m_TextRate"));
		World.Run("click BoxCashoutCard DoClickCashout");
		Toast("Select a Card Value");
		World.Run("click BoxCashoutCard/m_SelectCardType set_value 1");
		World.Run("click BoxCashoutCard/m_SelectCardValue set_value 2");
		World.Run("click BoxCashoutCard DoClickCashout");
		// Cashing out first asks for confirmation, giving the card, its face value and the coin
		// cost.
		Assert.Equal("Buy Viettel : 50,000\nfor 60,000 coins", World.Text("PopupConfirm/m_TxtContent"));
		World.Run("click PopupConfirm DoClickBtn1");
		World.Until(() => (World.Text("PopupConfirm/m_TxtContent") ?? "").EndsWith("of 1 x Viettel 50000 is pending"));
		World.Until(() => GameData.main.GetBalance() == START - 60000);

		// The server's balance is lowered behind the client's back, so the client still shows the
		// earlier balance and this refusal comes from the server.
		lock (World.server.gate)
			World.server.users["shopcashcard"].balance = 1000;
		World.Run("click BoxCashoutCard DoClickCashout");
		World.Run("click PopupConfirm DoClickBtn1");
		Toast("Not enough balance");
		// The refused cashout takes nothing from the 1000 left.
		Assert.Equal(1000, ServerBalance("shopcashcard"));
	}

	[Fact]
	public void ItemCashOutFromTheGridIsConfirmedAndTaken()
	{
		Open("shopcashitem", "Cashout");
		World.Run("click TabItem DoClick");
		// The item tab lists the server's cashout items; its first cell is Phone, which costs
		// 500000 coins.
		Assert.Equal("Phone", World.Text("CellItem(Clone)/m_TxtItemName"));
		World.Run("click CellItem(Clone) DoClick");
		World.Run("click PopupConfirm DoClickBtn1");
		World.Until(() => (World.Text("PopupConfirm/m_TxtContent") ?? "").EndsWith("of Phone is pending"));
		World.Until(() => GameData.main.GetBalance() == START - 500000);
	}

	[Fact]
	public void CashOutHistoryListsPendingAndCancellingRefundsAndRefreshes()
	{
		Open("shophistory", "Cashout");
		World.Run("click TabItem DoClick");
		World.Run("click CellItem(Clone) DoClick");
		World.Run("click PopupConfirm DoClickBtn1");
		World.Until(() => GameData.main.GetBalance() == START - 500000);
		World.Run("click TabCashoutHistory DoClick");
		// The history tab fetches the list; the new entry shows as Pending with a cancel button.
		World.Until(() => World.Text("CellCashout(Clone)/m_TxtStatus") == "Pending");
		Assert.Equal("Phone", World.Text("CellCashout(Clone)/m_TxtContent"));
		Assert.True(World.Active("CellCashout(Clone)/m_GoBtnCancel"));

		// Clicking a pending entry cancels it: the 500000 comes back, the row turns to Cancel,
		// loses its button, and the server stores status 3.
		World.Run("click CellCashout(Clone) DoClick");
		World.Until(() => GameData.main.GetBalance() == START);
		Assert.Equal("Cancel", World.Text("CellCashout(Clone)/m_TxtStatus"));
		Assert.False(World.Active("CellCashout(Clone)/m_GoBtnCancel"));
		lock (World.server.gate)
			Assert.Equal(3, World.server.users["shophistory"].cashouts.Single().status);
	}

	[Fact]
	public void TransferFindsTheReceiverMovesCoinsAndIsListed()
	{
		// Logging the payee in first puts that account on the server; the second Open then
		// switches the client to the payer.
		Open("shoppayee", "Topup");
		Open("shoppayer", "Cashout");
		World.Run("click TabTransfer DoClick");
		World.Run("type BoxTransfer/m_InputAccountId shoppayee");
		World.Run("click BoxTransfer DoClickFind");
		// Find asks the server for the account and fills in its name.
		World.Until(() => World.Text("BoxTransfer/m_TxtName") == "shoppayee");
		World.Run("type BoxTransfer/m_InputCoinAmount 10000");
		// For 10,000 coins sent, the box shows 9,800 received, 200 less; the server's balances
		// below match, debiting 10,000 and crediting 9,800.
		Assert.Equal("Coin Receive: <color=#ff0>9,800</color>", World.Text("BoxTransfer/m_TxtReceive"));
		World.Run("type BoxTransfer/m_InputMsg thanks");
		World.Run("click BoxTransfer DoClickSend");
		Notice("Sent 10000 to shoppayee");
		World.Until(() => GameData.main.GetBalance() == START - 10000);
		Assert.Equal(START + 9800, ServerBalance("shoppayee"));

		World.Run("click TabTransferHistory DoClick");
		// The transfer history lists the transfer with sender, receiver and status Sent.
		World.Until(() => World.Text("CellTransfer(Clone)/m_TxtTo") == "shoppayee");
		Assert.Equal("shoppayer", World.Text("CellTransfer(Clone)/m_TxtFrom"));
		Assert.Equal("Sent", World.Text("CellTransfer(Clone)/m_TxtStatus"));
	}

	[Fact]
	public void TransferToAnUnknownAccountOrOfAnEmptyTooLargeOrUncoveredAmountIsRefused()
	{
		Open("shoppoor", "Cashout");
		World.Run("click TabTransfer DoClick");
		World.Run("type BoxTransfer/m_InputAccountId nobody");
		World.Run("click BoxTransfer DoClickFind");
		// An unknown account id gets a toast and fills no name.
		Toast("No account match your search");

		World.Run("type BoxTransfer/m_InputAccountId shoppoor");
		World.Run("click BoxTransfer DoClickFind");
		World.Until(() => World.Text("BoxTransfer/m_TxtName") == "shoppoor");
		World.Run("type BoxTransfer/m_InputMsg hi");
		World.Run("click BoxTransfer DoClickSend");
		Toast("Provide Coin Amount");
		// One coin over START is refused as not enough balance.
		World.Run("type BoxTransfer/m_InputCoinAmount " + (START + 1));
		World.Run("click BoxTransfer DoClickSend");
		Toast("Not enough balance");
		// Twenty nines are more than a long holds, so the amount is taken as missing rather than
		// as too large.
		World.Run("type BoxTransfer/m_InputCoinAmount 99999999999999999999");
		World.Run("click BoxTransfer DoClickSend");
		Toast("Provide Coin Amount");
		// None of the refused sends reached the server's balance.
		Assert.Equal(START, ServerBalance("shoppoor"));
	}
}
