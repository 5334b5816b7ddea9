using System;
using System.IO;
using System.Reflection;
using bem.proto;
using GameServer;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class SlotsTests
{
	static Account User(string username)
	{
		lock (World.server.gate)
			return World.server.users[username];
	}

	/// <summary>Puts a scene-held object in the scene, built from the view given here (scenes are not written).</summary>
	static GameObject Place(string name, string view)
	{
		string dir = Path.Combine(AppContext.BaseDirectory, "Resources", "Scenes");
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, name + ".json"), view);
		GameObject go = (GameObject)Object.Instantiate(Resources.Load("Scenes/" + name));
		go.name = name;
		World.host.Frame();
		return go;
	}

	/// <summary>Logged in, in the room of the machine, its config stored.</summary>
	static void EnterRoom(string username, string machine)
	{
		if (!GamePrefs.isLoggedIn || GameData.main.iModel.username != username)
		{
			World.Login(username, "secret1");
			World.Until(() => GamePrefs.isLoggedIn);
		}
		World.Run("call GameScene.DoJoinGame " + machine);
		World.Until(() => World.Scene == "SlotMachineRoom");
	}

	static void GoHome()
	{
		Game.main.LoadScene("HomeScene");
		World.Until(() => World.Scene == "HomeScene");
	}

	const string Room = @"{ ""components"": { ""PanelSMRoom"": { ""m_GroupGate"": { ""children"": [
		{ ""name"": ""Gate1"", ""components"": { ""SMGate"": { ""m_GameCode"": ""slotmachine11"" } } },
		{ ""name"": ""Gate2"", ""components"": { ""SMGate"": { ""m_GameCode"": ""slotmachine12"" } } },
		{ ""name"": ""Gate3"", ""components"": { ""SMGate"": { ""m_GameCode"": ""slotmachine13"" } } },
		{ ""name"": ""Trial"", ""components"": { ""SMGate"": { ""m_GameCode"": ""slotmachine11"", ""m_Trial"": true } } } ] } } } }";

	[Fact]
	public void JoiningAMachineStoresItsConfigOpensTheRoomWhoseGatesShowBetsAndJackpotsAndJoinATable()
	{
		try
		{
			EnterRoom("slotroom", "slotmachine1");
			SMConfigData config = GameData.main.GetSMConfigDataFromCode("slotmachine1");
			Assert.Equal("slotmachine1", GameData.main.gamecodeParent);
			Assert.Equal(8, config.lstSMRulerData.Count);
			Assert.Equal(2, config.lstSpecialSMRulerData.Count);
			Assert.Equal(24, config.GetMatrixFromColId(4).Count);
			Assert.Equal(1000, config.GetBet("slotmachine12").money);
			World.server.Push("slotroom", IService.GET_BOOM_EVENT, new CommonVectorValue
			{
				lstStringValue = { "slotmachine11", "slotmachine12", "slotmachine13" },
				lstIntValue = { 5000000, 1, 50000000, 1, 500000000, 2 }
			});
			World.Until(() => GameData.main.GetJackpotFromCode("slotmachine13")?.xRate == 2);

			Place("PanelSMRoom", Room);
			Assert.Equal(new[] { "BET: 100", "BET: 1,000", "BET: 10,000", "" },
				new[] { World.Text("Gate1/m_TxtBet"), World.Text("Gate2/m_TxtBet"), World.Text("Gate3/m_TxtBet"), World.Text("Trial/m_TxtBet") });
			Assert.InRange(long.Parse(World.Text("Gate3/m_Jackpot/m_TxtMoney").Replace(",", "")), 480000000, 500000000);
			Assert.Equal("2", World.Text("Gate3/m_Jackpot/m_TxtX"));
			Assert.False(World.Active("Gate2/m_Jackpot/m_GoX"));
			Assert.Equal("", World.Text("Trial/m_Jackpot/m_TxtMoney"));

			World.Run("click PanelSMRoom DoClickBack");
			World.Until(() => World.Scene == "HomeScene");
			World.Until(() => User("slotroom").slotMachine == "");

			EnterRoom("slotroom", "slotmachine1");
			Place("PanelSMRoom", Room);
			World.Run("click Gate2 DoClick");
			World.Until(() => World.Scene == "GameSlotScene");
			Assert.Equal("slotmachine12", GameData.main.gamecodeChild);
			Assert.False(GameData.main.playDemo);
			Assert.Equal("slotmachine1", User("slotroom").slotMachine);
		}
		finally
		{
			GoHome();
		}
	}

	const string Home = @"{ ""components"": { ""PanelHomeGame"": {
		""m_ScrollGame"": { ""components"": { ""ScrollRect"": { ""m_Content"": { ""children"": [
			{ ""name"": ""TileSlot1"", ""components"": { ""SMLobby"": { ""m_GameCode"": ""slotmachine1"", ""m_ArrayJackpot"": [
				{ ""components"": { ""JackpotHandler"": { ""m_GameCode"": ""slotmachine11"" } } },
				{ ""components"": { ""JackpotHandler"": { ""m_GameCode"": ""slotmachine13"" } } } ] } } },
			{ ""name"": ""TileSlot2"", ""components"": { ""SMLobby"": { ""m_GameCode"": ""slotmachine2"" } } },
			{ ""name"": ""TilePoker"", ""components"": { ""GameLobby"": { ""m_GameCode"": ""minipoker"" } } } ] } } } },
		""m_PanelHomeEvent"": { ""components"": { ""PanelHomeEvent"": {
			""m_TabTop"": { ""components"": { ""ButtonOnOff"": { ""m_Id"": ""top"" } } },
			""m_TabEvent"": { ""components"": { ""ButtonOnOff"": { ""m_Id"": ""event"" } } },
			""m_Pool"": { ""components"": { ""VerticalPoolGroup"": { ""m_CellPrefab"": { ""name"": ""CellHomeTopJackpot"", ""active"": false, ""components"": { ""CellHomeTopJackpot"": {} } } } } } } } } } } }";

	static bool Focused(int dot)
	{
		return World.host.Find("m_IndicatorParent").transform.GetChild(dot).Find("m_GoOn").gameObject.activeSelf;
	}

	[Fact]
	public void HomePanelHidesDisabledGamesShowsJackpotsBannersThatSlideAndJoinAndTopJackpots()
	{
		World.Guest();
		World.server.disabledGames.Add("minipoker");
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
			World.server.Push("slothome", IService.GET_BOOM_EVENT, new CommonVectorValue
			{
				lstStringValue = { "slotmachine11", "slotmachine13", "minipoker1" },
				lstIntValue = { 5000000, 1, 500000000, 3, 100, 1 }
			});
			World.Until(() => World.Text("m_ArrayJackpot1/m_TxtMoney") != "");
			Assert.InRange(long.Parse(World.Text("m_ArrayJackpot1/m_TxtMoney").Replace(",", "")), 480000000, 500000000);
			Assert.Equal("3", World.Text("m_ArrayJackpot1/m_TxtX"));

			Assert.Equal(new[] { "slothome", "SLOT 1", "9,000,000" }, new[] { World.Text("CellHomeTopJackpot(Clone)/m_TxtName"),
				World.Text("CellHomeTopJackpot(Clone)/m_TxtGame"), World.Text("CellHomeTopJackpot(Clone)/m_TxtMoney") });
			Assert.Equal(2, World.host.Find("m_GroupEvent").transform.childCount);
			Assert.True(World.Active("m_GoTabs") && World.Active("m_GoEvent") && !World.Active("m_GoTop"));
			Assert.Equal(new Vector2(-20, -25), World.host.Find("PanelHomeGame/m_Rect").GetComponent<RectTransform>().anchoredPosition);
			Assert.True(Focused(0) && !Focused(1));
			World.Wait(10.5f);
			Assert.True(Focused(1) && !Focused(0));
			World.Wait(10.5f);
			Assert.True(Focused(0));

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
}
