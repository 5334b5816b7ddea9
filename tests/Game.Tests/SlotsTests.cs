/*
 * Tests the slot machines through their UI against the test server: joining a machine and its
 * room, the home panel, three mini games, guides, history and award popups. Scenes are not shipped
 * to the tests, so Place writes each view as JSON under Resources/Scenes and instantiates it.
 * EnterRoom joins a machine and EnterMachine sits at a table and queues the mini game's deals on
 * the server. That order matters, because each deal is taken from World.server.slotDeals when the
 * panel asks the server for a result. Every test that leaves the home scene returns there in a
 * finally block, so the next test starts from the same scene.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using bem.proto;
using GameServer;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class SlotsTests
{
	/// <summary>Puts a scene-held object in the scene, built from the view given here with ' for " (scenes are not written).</summary>
	static GameObject Place(string name, string view)
	{
		// Resources.Load reads from the test binaries' Resources folder, so the view's JSON is
		// written there before loading.
		string dir = Path.Combine(AppContext.BaseDirectory, "Resources", "Scenes");
		Directory.CreateDirectory(dir);
		// The views are written with ' so they can sit inside C# verbatim strings; swapping each '
		// for " turns them into JSON, so a view cannot contain a literal '.
		File.WriteAllText(Path.Combine(dir, name + ".json"), view.Replace('\'', '"'));
		GameObject go = (GameObject)Object.Instantiate(Resources.Load("Scenes/" + name));
		go.name = name;
		// One frame passes before the object is returned, so callers read it after that frame has
		// run.
		World.host.Frame();
		return go;
	}

	/// <summary>Logged in, in the room of the machine, its config stored.</summary>
	static void EnterRoom(string username, string machine)
	{
		// Logging in again is skipped when the client is already in as this user, since several
		// tests enter rooms repeatedly.
		if (!GamePrefs.isLoggedIn || GameData.main.iModel.username != username)
		{
			World.Login(username, "secret1");
			World.Until(() => GamePrefs.isLoggedIn);
		}
		// gamecodeParent is cleared first so the wait below sees this join's value, not a stale
		// one from an earlier test.
		GameData.main.gamecodeParent = "";
		World.Run("call GameScene.DoJoinGame " + machine);
		World.Until(() => World.Scene == "SlotMachineRoom" && GameData.main.gamecodeParent == machine);
	}

	/// <summary>At a table of the machine, in its game scene; the next deals of its mini game queued.</summary>
	static void EnterMachine(string username, string machine, params long[][] deals)
	{
		EnterRoom(username, machine);
		// The table is requested straight from the session, without going through a room gate.
		Game.main.session.RequestTablePartByPart(machine, null);
		World.Until(() => World.Scene == "GameSlotScene");
		// The deals are queued after the table is joined and under the server's lock; each becomes
		// the answer to one later mini game request.
		lock (World.server.gate)
			foreach (long[] deal in deals)
				World.server.slotDeals.Enqueue(deal);
	}

	static string Children(string prefix, int count, string component, string fields = "")
	{
		// Builds count JSON children named prefix0, prefix1 and so on, each holding the component;
		// fields is a format string given the index as {0} and index + 1 as {1}, so "'m_Level':
		// {1}" gives Gate0 level 1 through Gate3 level 4.
		return string.Join(",", Enumerable.Range(0, count).Select(i => "{ 'name': '" + prefix + i + "', 'components': { '" + component + "': { " + string.Format(fields, i, i + 1) + " } } }"));
	}

	static string Animation(string bottle)
	{
		// Reads the name of the animation playing on track 0 of the bottle's spine.
		return World.host.Find(bottle + "/m_SpineBottle").GetComponent<SpineHandler>().state.GetCurrent(0).Animation.Name;
	}

	/// <summary>The jackpot shown counts up to the server's amount, its rate of 1 hidden.</summary>
	static void AssertJackpot(string handler, string gamecode)
	{
		long money;
		lock (World.server.gate)
			money = World.server.jackpotMoney[Array.IndexOf(World.server.jackpotCodes, gamecode)];
		// The shown amount may still be counting up, so any value from 97% of the server's amount
		// up to the amount passes; for 1,000,000 that is 970,000 to 1,000,000.
		Assert.InRange(long.Parse(World.Text(handler + "/m_TxtMoney").Replace(",", "")), money * 97 / 100, money);
		Assert.False(World.Active(handler + "/m_GoX"));
	}

	static void GoHome()
	{
		Game.main.LoadScene("HomeScene");
		World.Until(() => World.Scene == "HomeScene");
	}

	/// <summary>
	/// A room with three paid gates, one per bet level, and a trial gate on the first machine.
	/// </summary>
	const string Room = @"{ 'components': { 'PanelSMRoom': { 'm_GroupGate': { 'children': [
		{ 'name': 'Gate1', 'components': { 'SMGate': { 'm_GameCode': 'slotmachine11' } } },
		{ 'name': 'Gate2', 'components': { 'SMGate': { 'm_GameCode': 'slotmachine12' } } },
		{ 'name': 'Gate3', 'components': { 'SMGate': { 'm_GameCode': 'slotmachine13' } } },
		{ 'name': 'Trial', 'components': { 'SMGate': { 'm_GameCode': 'slotmachine11', 'm_Trial': true } } } ] } } } }";

	[Fact]
	public void JoiningAMachineStoresItsConfigOpensTheRoomWhoseGatesShowBetsAndJackpotsAndJoinATable()
	{
		try
		{
			// A guest can open a machine's room; only the scene is checked before leaving.
			World.Guest();
			World.Run("call GameScene.DoJoinGame slotmachine4");
			World.Until(() => World.Scene == "SlotMachineRoom");
			GoHome();
			EnterRoom("slotroom", "slotmachine1");
			SMConfigData config = GameData.main.GetSMConfigDataFromCode("slotmachine1");
			Assert.Equal("slotmachine1", GameData.main.gamecodeParent);
			// The stored config holds 8 pay lines, 2 special lines, and column 4 has 24 entries.
			Assert.Equal(8, config.lstSMRulerData.Count);
			Assert.Equal(2, config.lstSpecialSMRulerData.Count);
			Assert.Equal(24, config.GetMatrixFromColId(4).Count);
			Assert.Equal(1000, config.GetBet("slotmachine12").money);
			// Jackpots come in separately from the config, so this waits up to 60 s for the third
			// gate's jackpot.
			World.Until(() => GameData.main.GetJackpotFromCode("slotmachine13") != null, 60);

			Place("PanelSMRoom", Room);
			// Each gate shows its bet from the config; the trial gate shows no bet and no jackpot.
			Assert.Equal(new[] { "BET: 100", "BET: 1,000", "BET: 10,000", "" },
				new[] { World.Text("Gate1/m_TxtBet"), World.Text("Gate2/m_TxtBet"), World.Text("Gate3/m_TxtBet"), World.Text("Trial/m_TxtBet") });
			AssertJackpot("Gate3/m_Jackpot", "slotmachine13");
			Assert.Equal("", World.Text("Trial/m_Jackpot/m_TxtMoney"));

			// Going back from the room takes the client home and clears the user's machine on the
			// server.
			World.Run("click PanelSMRoom DoClickBack");
			World.Until(() => World.Scene == "HomeScene");
			World.Until(() => World.User("slotroom").slotMachine == "");

			EnterRoom("slotroom", "slotmachine1");
			Place("PanelSMRoom", Room);
			World.Run("click Gate2 DoClick");
			World.Until(() => World.Scene == "GameSlotScene");
			// A gate joins its own game code as the child code and is a paid game, not a demo,
			// while the server records the parent machine.
			Assert.Equal("slotmachine12", GameData.main.gamecodeChild);
			Assert.False(GameData.main.playDemo);
			Assert.Equal("slotmachine1", World.User("slotroom").slotMachine);
		}
		finally
		{
			GoHome();
		}
	}

	const string Home = @"{ 'components': { 'PanelHomeGame': {
		'm_ScrollGame': { 'components': { 'ScrollRect': { 'm_Content': { 'children': [
			{ 'name': 'TileSlot1', 'components': { 'SMLobby': { 'm_GameCode': 'slotmachine1', 'm_ArrayJackpot': [
				{ 'components': { 'JackpotHandler': { 'm_GameCode': 'slotmachine11' } } },
				{ 'components': { 'JackpotHandler': { 'm_GameCode': 'slotmachine13' } } } ] } } },
			{ 'name': 'TileSlot2', 'components': { 'SMLobby': { 'm_GameCode': 'slotmachine2' } } },
			{ 'name': 'TilePoker', 'components': { 'GameLobby': { 'm_GameCode': 'minipoker' } } } ] } } } },
		'm_PanelHomeEvent': { 'components': { 'PanelHomeEvent': {
			'm_TabTop': { 'components': { 'ButtonOnOff': { 'm_Id': 'top' } } },
			'm_TabEvent': { 'components': { 'ButtonOnOff': { 'm_Id': 'event' } } },
			'm_Pool': { 'components': { 'VerticalPoolGroup': { 'm_CellPrefab': { 'name': 'CellHomeTopJackpot', 'active': false, 'components': { 'CellHomeTopJackpot': {} } } } } } } } } } } }";

	/// <summary>
	/// A dot is focused when its m_GoOn child is active.
	/// </summary>
	static bool Focused(int dot)
	{
		return World.host.Find("m_IndicatorParent").transform.GetChild(dot).Find("m_GoOn").gameObject.activeSelf;
	}

	[Fact]
	public void HomePanelHidesDisabledGamesShowsJackpotsBannersThatSlideAndJoinAndTopJackpots()
	{
		World.Guest();
		// minipoker is disabled on the server, so its tile is hidden; one jackpot win is planted
		// so the top jackpot list has a row.
		World.server.disabledGames.Add("minipoker");
		lock (World.server.gate)
			World.server.jackpotWins.Clear();
		World.server.AddJackpotWin("slothome", "slotmachine12", 1000, 9000000);
		try
		{
			Place("PanelHomeGame", Home);
			// The scene's banner strip pages the banners' group.
			typeof(UIEngine.Extensions.ScrollHelper).GetField("m_Content", BindingFlags.NonPublic | BindingFlags.Instance)
				.SetValue(World.host.Find("m_ScrollHelper").GetComponent<UIEngine.Extensions.ScrollHelper>(), World.host.Find("m_GroupEvent").transform);
			World.Login("slothome", "secret1");
			World.Until(() => GamePrefs.isLoggedIn && World.Active("CellHomeTopJackpot(Clone)"));
			Assert.False(World.Active("TilePoker"));
			Assert.True(World.Active("TileSlot2"));

			// The top jackpot row shows the winner, the parent game's display name and the amount.
			Assert.Equal(new[] { "slothome", "SLOT 1", "9,000,000" }, new[] { World.Text("CellHomeTopJackpot(Clone)/m_TxtName"),
				World.Text("CellHomeTopJackpot(Clone)/m_TxtGame"), World.Text("CellHomeTopJackpot(Clone)/m_TxtMoney") });
			Assert.Equal(2, World.host.Find("m_GroupEvent").transform.childCount);
			// With both banners and top jackpots present, the tabs show and the event tab is
			// selected.
			Assert.True(World.Active("m_GoTabs") && World.Active("m_GoEvent") && !World.Active("m_GoTop"));
			// The tabs take space, so the panel sits 25 lower than when they are hidden.
			Assert.Equal(new Vector2(-20, -25), World.host.Find("PanelHomeGame/m_Rect").GetComponent<RectTransform>().anchoredPosition);
			Assert.True(Focused(0) && !Focused(1));
			// The banners page about every 10 s, so each 10.5 s wait moves focus one banner and
			// wraps after the second.
			World.Wait(10.5f);
			Assert.True(Focused(1) && !Focused(0));
			World.Wait(10.5f);
			Assert.True(Focused(0));
			// The banners again while the second is focused: only the first dot is on.
			World.Wait(10.5f);
			Assert.True(Focused(1));
			// Sending the banners again resets the strip to the first banner.
			lock (World.server.gate)
				World.server.Push("slothome", IService.GET_HOME_EVENT, World.server.HomeEvents());
			World.Until(() => Focused(0));
			Assert.False(Focused(1));
			Assert.True(World.Active("m_GoTabs") && World.Active("m_GoEvent"));
			World.Until(() => World.Text("m_ArrayJackpot1/m_TxtMoney") != "", 60);
			AssertJackpot("m_ArrayJackpot1", "slotmachine13");

			// The second banner opens its page in a web view; the first joins a slot machine and
			// opens its room.
			World.host.Find("m_GroupEvent").transform.GetChild(1).GetComponent<CellHomeEvent>().DoClick();
			World.Until(() => World.Active("PopupWebviewHomeEvent"));
			Assert.Equal("https://game-server.example/events/2", World.host.Find("PopupWebviewHomeEvent/m_Webview").GetComponent<UniWebView>().url);
			World.Run("click PopupWebviewHomeEvent/m_Webview Close");
			World.Run("click CellHomeEvent(Clone) DoClick");
			World.Until(() => World.Scene == "SlotMachineRoom");
			Assert.Equal("slotmachine2", GameData.main.gamecodeParent);
		}
		finally
		{
			World.server.disabledGames.Clear();
			GoHome();
		}
	}

	[Fact]
	public void HomePanelCountsEachListOnceWhenItComesAgain()
	{
		World.Guest();
		lock (World.server.gate)
			World.server.jackpotWins.Clear();
		try
		{
			// The banners twice and never a top jackpot: no tabs, the panel one line in.
			Place("PanelHomeGame", Home);
			World.Login("slothome2", "secret1");
			World.Until(() => GamePrefs.isLoggedIn && World.Active("m_GoEvent"));
			lock (World.server.gate)
				World.server.Push("slothome2", IService.GET_HOME_EVENT, World.server.HomeEvents());
			World.Wait(1);
			Assert.False(World.Active("m_GoTabs"));
			Assert.Equal(new Vector2(-20, 0), World.host.Find("PanelHomeGame/m_Rect").GetComponent<RectTransform>().anchoredPosition);

			// The top jackpots twice and never a banner: the top list stays shown, with no tabs.
			Object.Destroy(World.host.Find("PanelHomeGame"));
			Place("PanelHomeGame", Home);
			World.server.AddJackpotWin("slothome2", "slotmachine12", 1000, 9000000);
			lock (World.server.gate)
				for (int i = 0; i < 2; i++)
					World.server.Push("slothome2", IService.GET_HOME_TOP_JACKPOT, World.server.HomeTopJackpots());
			World.Until(() => World.Active("CellHomeTopJackpot(Clone)"));
			World.Wait(1);
			Assert.True(World.Active("m_GoTop") && !World.Active("m_GoEvent") && !World.Active("m_GoTabs"));
		}
		finally
		{
			GoHome();
		}
	}

	[Fact]
	public void Sm2BottlesSendOnePickAdvanceGatesAndMultiplierAndPoisonEndsAndPays()
	{
		long won = -1;
		try
		{
			// Two deals are queued, one for the first stage and one for the second.
			EnterMachine("slotbonus2", "slotmachine2", new long[] { 2, 0, 1, 1, 3 }, new long[] { 1, 0, 1, 2, 3 });
			SM2PanelMinigame panel = Place("SM2Panel", @"{ 'components': { 'SM2PanelMinigame': {
				'm_GroupBottle': { 'children': [" + Children("B", 5, "SM2MinigameBottle") + @"] },
				'm_PanelMap': { 'components': { 'SM2MinigameMap': { 'm_GroupGate': { 'children': [" + Children("Gate", 4, "SM2MinigameGate", "'m_Level': {1}") + @"] } } } } } } }")
				.GetComponent<SM2PanelMinigame>();
			panel.SetCallback(money => won = money);
			panel.SetData(100, 1);
			// The map starts on the first gate.
			Assert.True(World.Active("Gate0/m_ImgGate/m_ImageOn") && !World.Active("Gate1/m_ImgGate/m_ImageOn"));

			World.Run("click B0 DoClick");
			// The second click in a row is not sent: the server records one pick for the stage and
			// clears its opened list on advancing, and the stage's multiplier of 2 turns the 100
			// bet into 200.
			World.Run("click B1 DoClick");
			World.Until(() => World.Text("SM2Panel/m_TxtX") == "X2");
			Assert.Equal("200", World.Text("SM2Panel/m_TxtWin"));
			Assert.Equal(1, World.User("slotbonus2").miniGame.stage);
			Assert.Empty(World.User("slotbonus2").miniGame.opened);
			World.Until(() => World.Active("Gate1/m_ImgGate/m_ImageOn") && World.Text("Gate0/m_TxtX") == "200");
			// A click while the map moves to the next gate is ignored; nothing is recorded.
			World.Run("click B1 DoClick");
			Assert.Empty(World.User("slotbonus2").miniGame.opened);
			World.Until(() => !World.Active("m_PanelMap"));

			// This pick is poison: the game ends, the player is paid the 200 won so far, the
			// server drops the mini game, and the other bottles are revealed.
			World.Run("click B1 DoClick");
			World.Until(() => GameData.main.GetBalance() == Server.START_BALANCE + 200);
			Assert.Equal(new[] { "die", "win" }, new[] { Animation("B1"), Animation("B4") });
			Assert.Equal(Server.START_BALANCE + 200, World.User("slotbonus2").balance);
			Assert.Null(World.User("slotbonus2").miniGame);
			World.Until(() => won == 200);
			// Once the callback has the win, the bottles go back to idle.
			Assert.Equal("idle", Animation("B1"));
		}
		finally
		{
			GoHome();
		}
	}

	[Fact]
	public void Sm3DigsCountTurnsKeyAddsOneTreasurePaysMoreAndLastTurnEndsAndPays()
	{
		long won = -1;
		// Thirty plots of value 1, the first holding the key and the second the treasure.
		long[] plots = Enumerable.Repeat(1L, 30).ToArray();
		plots[0] = Server.KEY;
		plots[1] = Server.TREASURE;
		try
		{
			EnterMachine("slotbonus3", "slotmachine3", plots);
			SM3PanelMinigame panel = Place("SM3Panel", @"{ 'components': { 'SM3PanelMinigame': {
				'm_GroupBottle': { 'children': [" + Children("P", 30, "SM3MinigameBottle") + "] } } } }").GetComponent<SM3PanelMinigame>();
			panel.SetCallback(money => won = money);
			panel.SetData(100, 1, GameData.main.GetSMConfigDataFromCode("slotmachine3").turnInMinigame);
			// Five turns, plus one from the key, make the six digs in the loop.
			Assert.Equal("5", World.Text("SM3Panel/m_TxtTurn"));
			for (int i = 0; i < 6; i++)
			{
				World.Run("click P" + i + " DoClick");
				World.Until(() => World.User("slotbonus3").miniGame == null || World.User("slotbonus3").miniGame.opened.Count == i + 1);
				// The wait lets each dig's animation finish before the turn count is read.
				World.Wait(1.6f);
				// Digging the key takes no turn and plays the key animation on track 1.
				if (i == 0)
					Assert.Equal(new[] { "5", "key" }, new[] { World.Text("SM3Panel/m_TxtTurn"), World.host.Find("P0/m_SpineBottle").GetComponent<SpineHandler>().state.GetCurrent(1).Animation.Name });
				// The treasure takes a turn and pays 1,000; the four digs after it add the other
				// 400 of the 1,400 total.
				if (i == 1)
					Assert.Equal(new[] { "4", "1,000", "1,000" }, new[] { World.Text("SM3Panel/m_TxtTurn"), World.Text("SM3Panel/m_TxtWin"), World.Text("P1/m_TxtMoney") });
			}
			Assert.Equal(Server.START_BALANCE + 1400, GameData.main.GetBalance());
			World.Until(() => won == 1400);
			// The round is stored on the server with type 1 and the 1,400 paid.
			Assert.Equal(new[] { 1400L, 1L }, new[] { World.User("slotbonus3").slotHistory[0].money, World.User("slotbonus3").slotHistory[0].type });
		}
		finally
		{
			GoHome();
		}
	}

	[Fact]
	public void Sm4AutoOpensWhenCountdownRunsOutViperEndsAndPickedCardMultipliesThePay()
	{
		long won = -1;
		// Bottle 0 pays X3 and bottle 1 ends the game; the second deal gives the three cards their
		// rates.
		long[] bottles = Enumerable.Repeat(1L, 15).ToArray();
		bottles[0] = 3;
		bottles[1] = 0;
		try
		{
			EnterMachine("slotbonus4", "slotmachine4", bottles, new long[] { 2, 3, 1 });
			SM4PanelMinigame panel = Place("SM4Panel", @"{ 'components': { 'SM4PanelMinigame': {
				'm_GroupBottle': { 'children': [" + Children("B", 15, "SM4MinigameBottle") + @"] },
				'm_PanelMap': { 'components': { 'SM4MinigameMap': { 'm_GroupCard': { 'children': [" + Children("Card", 3, "SM4MinigameCardRate", "'m_Id': {0}") + "] } } } } } } }")
				.GetComponent<SM4PanelMinigame>();
			panel.SetCallback(money => won = money);
			panel.SetData(100);
			Assert.False(World.Active("m_PanelMap"));
			World.Run("click B0 DoClick");
			World.Until(() => World.Text("SM4Panel/m_TxtX") == "X3");
			// After a pick, a countdown starts that opens the next bottle on its own.
			Assert.StartsWith("Autoplay in ", World.Text("SM4Panel/m_TxtAuto"));

			// The countdown opens bottle 1, which ends the game; the map of cards then shows,
			// waited on for up to 90 s.
			World.Until(() => World.Active("m_PanelMap"), 90);
			Assert.Equal(new[] { "win", "die", "win" }, new[] { Animation("B0"), Animation("B1"), Animation("B2") });
			World.Run("click Card1 DoClick");
			World.Until(() => World.Text("Card2/m_TxtRate") == "X1");
			// The picked card's X3 times the bottles' X3 gives X9, so the 100 bet pays 900, and
			// the other cards show their rates.
			Assert.Equal(new[] { "X9", "900", "X3" }, new[] { World.Text("SM4Panel/m_TxtX"), World.Text("SM4Panel/m_TxtWin"), World.Text("Card1/m_TxtRate") });
			Assert.Equal("card_on", World.host.Find("Card1/m_ImgCard").GetComponent<UnityEngine.UI.Image>().sprite.name);
			Assert.Equal(Server.START_BALANCE + 900, GameData.main.GetBalance());
			World.Until(() => won == 900);
		}
		finally
		{
			GoHome();
		}
	}

	[Fact]
	public void GuidesShowThePayTablesOfTheStoredConfigAndPage()
	{
		try
		{
			// Each of the four machines' guides is shown from that machine's stored config.
			for (int m = 1; m <= 4; m++)
			{
				EnterRoom("slotguide", "slotmachine" + m);
				World.Run("call PopupSM" + m + "Guide.Show");
				World.host.Frame();
				Assert.Equal(new[] { "5 <color=#ff0>x160</color>", "5 <color=#ff0>JACKPOT</color>", "5 Jackpot: <color=#ff0>JACKPOT</color>" },
					new[] { World.Text("Pay4/m_TxtX5"), World.Text("Pay0/m_TxtX5"), World.Text("PopupSM" + m + "Guide/m_RulerJackpot/m_TxtX5") });
				Assert.Equal(m == 4, World.Active("Pay1/m_TxtX2"));
				if (m == 2)
				{
					Assert.Equal("3 <color=#ff0>x1 Mini Game</color>", World.Text("Pay3/m_TxtX3"));
					Assert.Equal("5 <color=#ff0>x15 Free Spin</color>", World.Text("Pay2/m_TxtX5"));
					Assert.EndsWith("3 Scatter - 5 Free Spin", World.Text("PopupSM2Guide/m_TxtScatter"));
					World.Run("click PopupSM2Guide DoClickNext");
					// Pages are 1280 wide: Next moves to the second page, and Prev twice goes back
					// to the first and then wraps round to the third.
					Assert.Equal(-1280, World.host.Find("PopupSM2Guide/m_ScrollHelper/m_Content").GetComponent<RectTransform>().anchoredPosition.x);
					World.Run("click PopupSM2Guide DoClickPrev");
					World.Run("click PopupSM2Guide DoClickPrev");
					Assert.Equal(-2560, World.host.Find("PopupSM2Guide/m_ScrollHelper/m_Content").GetComponent<RectTransform>().anchoredPosition.x);
				}
				if (m == 4)
					Assert.Equal(new[] { "2 <color=#ff0>x2</color>", "3 <color=#ff0>x1 x2 x3</color>" }, new[] { World.Text("Pay1/m_TxtX2"), World.Text("m_RulerBonus/m_TxtX3") });
				World.Run("click PopupSM" + m + "Guide DoRecycle");
			}
		}
		finally
		{
			GoHome();
		}
	}

	[Fact]
	public void HistoryPagesTheMachinesRoundsAndTopListsItsJackpotsAndEveryonesBigWins()
	{
		try
		{
			EnterRoom("slothist", "slotmachine3");
			lock (World.server.gate)
				for (int i = 0; i < 7; i++)
					World.User("slothist").slotHistory.Add(new SlotWin { time = 1000 * i, gamecode = i == 6 ? "slotmachine2" : "slotmachine3", username = "slothist", bet = 100, type = 1, money = 1000000000 + i });
			World.server.AddJackpotWin("slothist", "slotmachine31", 100, 7777777);
			// One jackpot win is on this machine's child code and one on minipoker1, so the
			// jackpot list below holds a single row.
			World.server.AddJackpotWin("slothist", "minipoker1", 100, 5555555);

			World.Run("call PopupSMHistory.Show slotmachine3");
			World.Until(() => World.Text("CellSMHistory(Clone)/m_TxtMoney") == "1,000,000,005");
			// The first page shows the newest round of this machine, with the Mini Game type of
			// type 1.
			Assert.Equal(new[] { "1", "Mini Game", "100" }, new[] { World.Text("PopupSMHistory/m_TxtPage"), World.Text("CellSMHistory(Clone)/m_TxtType"), World.Text("CellSMHistory(Clone)/m_TxtBet") });
			Assert.True(World.Active("PopupSMHistory/m_GoNext") && !World.Active("PopupSMHistory/m_GoPrev"));
			World.Run("click PopupSMHistory DoClickNext");
			World.Until(() => World.Text("PopupSMHistory/m_TxtPage") == "2");
			Assert.Equal("1,000,000,000", World.Text("CellSMHistory(Clone)/m_TxtMoney"));
			Assert.True(!World.Active("PopupSMHistory/m_GoNext") && World.Active("PopupSMHistory/m_GoPrev"));
			World.Run("click PopupSMHistory DoRecycle");

			World.Run("call PopupSMTop.Show slotmachine3");
			// The top list shows only the jackpots for this machine.
			World.Until(() => World.Text("CellSMTopJackpot(Clone)/m_TxtMoney") == "7,777,777");
			Assert.Equal(new[] { "TOP JACKPOT", "Slot 3", "7,777,777", "slothist" }, new[] { World.Text("PopupSMTop/m_TxtTitle"),
				World.Text("CellSMTopJackpot(Clone)/m_TxtJackpot"), World.Text("CellSMTopJackpot(Clone)/m_TxtMoney"), World.Text("CellSMTopJackpot(Clone)/m_TxtAccount") });
			Assert.Equal(1, World.host.Find("m_PoolJackpot/m_ScrollRect/m_Content").transform.childCount);
			World.Run("click TabBigwin DoClick");
			// The big-win tab lists everyone's biggest wins across machines, so the slotmachine2
			// round leads.
			World.Until(() => World.Text("CellSMTopBigwin(Clone)/m_TxtMoney") == "1,000,000,006");
			Assert.Equal(new[] { "TOP BIGWIN", "Slot 2", "1,000,000,006" }, new[] { World.Text("PopupSMTop/m_TxtTitle"),
				World.Text("CellSMTopBigwin(Clone)/m_TxtRoom"), World.Text("CellSMTopBigwin(Clone)/m_TxtMoney") });
			Assert.False(World.Active("CellSMTopJackpot(Clone)"));
			// A big-win page asked for, then the jackpot tab: its reply leaves the jackpots as they are.
			World.Run("click PopupSMTop DoClickPrev");
			World.Run("click TabJackpot DoClick");
			World.Wait(1);
			Assert.Equal("7,777,777", World.Text("CellSMTopJackpot(Clone)/m_TxtMoney"));
			Assert.Equal(1, World.host.Find("m_PoolJackpot/m_ScrollRect/m_Content").transform.childCount);
			World.Run("click PopupSMTop DoRecycle");
		}
		finally
		{
			GoHome();
		}
	}

	[Fact]
	public void AwardsCountUpAndFadeAndBonusCountdownsCallBackWhenTheyRunOut()
	{
		World.Guest();
		World.Run("call PopupSMAward.ShowAwardBigwin SLOT 7500");
		World.Run("call PopupSMAward.ShowAwardMoney SLOT 300");
		World.host.Frame();
		// After one frame the big win is still counting up, somewhere between 1 and 7,400 of its
		// 7,500.
		Assert.InRange(long.Parse(World.Text("PopupSMAwardBigwinSLOT/m_TxtBigwin").Replace(",", "")), 1, 7400);
		Assert.True(World.Active("PopupSMAwardBigwinSLOT/m_BoxBigwinAward") && !World.Active("PopupSMAwardBigwinSLOT/m_BoxMoneyAward"));
		World.Until(() => World.Text("PopupSMAwardBigwinSLOT/m_TxtBigwin") == "7,500" && World.Text("PopupSMAwardMoneySLOT/m_TxtMoneyContent") == "300");
		Assert.Equal("SLOT", World.Text("PopupSMAwardMoneySLOT/m_TxtMoneyTitle"));
		// Both popups stay up for a while after counting up, then fade away within 4 s more.
		World.Wait(1);
		Assert.True(World.Active("PopupSMAwardBigwinSLOT"));
		World.Until(() => !World.Active("PopupSMAwardBigwinSLOT") && !World.Active("PopupSMAwardMoneySLOT"), 4);

		bool freespin = false, minigame = false;
		PopupSMBonus.ShowBonusFreespin(3, () => freespin = true);
		PopupSMBonus.ShowBonusMinigame(() => minigame = true);
		World.host.Frame();
		// The free-spin countdown starts from 5 and the mini game countdown from 10, so the
		// free-spin callback fires first while the mini game popup is still up.
		Assert.Equal(new[] { "Auto spin in 05", "Autoplay in 10" }, new[] { World.Text("PopupSMBonusFreespin/m_TxtFreespin"), World.Text("PopupSMBonusMinigame/m_TxtMinigame") });
		World.Until(() => freespin, 60);
		Assert.False(minigame || World.Active("PopupSMBonusFreespin"));
		Assert.True(World.Active("PopupSMBonusMinigame/m_BoxMinigame"));
		World.Until(() => minigame, 60);
		Assert.False(World.Active("PopupSMBonusMinigame"));
	}
}
