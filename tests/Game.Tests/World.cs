using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The program as the host joins it, shared by all tests (the engine and the game's singletons
/// are global): the server stand-in on a free loopback port, GAME_HOST_MAP pointing the game's
/// hosts at it, and the host's commands stepping frames on the simulated clock.
/// </summary>
public static class World
{
	public static readonly Server server = new Server();
	public static readonly StringWriter log = new StringWriter();
	public static readonly Commands host;

	static World()
	{
		// The tests push their own slider messages; the timer's would come between them.
		server.sliderPeriod = TimeSpan.FromHours(1);
		int port = server.Start(0);
		string url = "http://127.0.0.1:" + port;
		Environment.SetEnvironmentVariable("GAME_HOST_MAP", "game-server.example=" + url + ",upload.example=" + url);
		host = new Commands(log, false);
		host.Start();
		Until(() => Scene == "HomeScene" && Game.main.session.CheckSocketConnected(), 60f);
	}

	public static string Scene { get { return SceneManager.GetActiveScene().name; } }

	/// <summary>Steps frames until the condition holds; fails past the simulated seconds.</summary>
	public static void Until(Func<bool> condition, float seconds = 10f)
	{
		Stopwatch watch = Stopwatch.StartNew();
		for (float t = 0; !condition(); t += host.frameTime)
		{
			Assert.True(t < seconds && watch.Elapsed.TotalSeconds < 60, "timed out; log:\n" + log);
			host.Frame();
			Thread.Sleep(5);
		}
	}

	/// <summary>Lets the simulated seconds pass at the pace Until keeps.</summary>
	public static void Wait(float seconds)
	{
		for (float t = 0; t < seconds; t += host.frameTime)
		{
			host.Frame();
			Thread.Sleep(5);
		}
	}

	/// <summary>The server stand-in's account of the player.</summary>
	public static Account User(string username)
	{
		lock (server.gate)
			return server.users[username];
	}

	public static void Run(string line)
	{
		Assert.True(host.Run(line), line + "\n" + log);
	}

	public static bool Active(string path)
	{
		try { return host.Find(path) != null; }
		catch (ArgumentException) { return false; }
	}

	public static string Text(string path)
	{
		return Active(path) ? host.Find(path).GetComponent<Text>().text : null;
	}

	/// <summary>A fresh guest at HomeScene, connected, with no popup open.</summary>
	public static void Guest()
	{
		Until(() => Game.main.session.CheckSocketConnected() && Scene == "HomeScene", 30f);
		if (GamePrefs.isLoggedIn)
		{
			server.Push(GameData.main.iModel.username, IService.DUPLICATE_LOGIN, new bem.proto.CommonVectorValue());
			Until(() => !GamePrefs.isLoggedIn && Scene == "HomeScene");
		}
		// The mini games' holder stays; the mini games in it are closed for good.
		foreach (Transform popup in Game.main.canvasManager.transformPopup)
			popup.gameObject.SetActive(popup == Game.main.canvasManager.GetTransformMinigame());
		foreach (Transform popup in Game.main.canvasManager.GetTransformMinigame())
			UnityEngine.Object.Destroy(popup.gameObject);
		host.Frame();
	}

	/// <summary>Logs in through the mini game port's PopupLogin, as a player would.</summary>
	public static void Login(string username, string password)
	{
		Guest();
		Run("call MinigamePort.Show");
		Run("click MinigamePort DoClickMain");
		Run("type PopupLogin/m_InputUsername " + username);
		Run("type PopupLogin/m_InputPassword " + password);
		Run("click PopupLogin DoClickLogin");
	}
}
