/*
 * Drives the client through World to check login. A guest at the mini game port gets PopupLogin. A
 * good login fills GameData and GamePrefs and hides the popup. A wrong or empty password leaves
 * the player logged out with a toast.
 */
using Xunit;

public class LoginTests
{
	[Fact]
	public void GuestAtMiniGamePortLogsInWithSeedAndIsRemembered()
	{
		World.Guest();
		World.Run("call MinigamePort.Show");
		World.Run("click MinigamePort DoClickMain");
		Assert.True(World.Active("PopupLogin"));

		World.Login("alice", "secret1");
		World.Until(() => GamePrefs.isLoggedIn);
		Assert.Equal("alice", GameData.main.iModel.username);
		Assert.Equal(GameServer.Server.START_BALANCE, GameData.main.GetBalance());
		Assert.False(World.Active("PopupLogin"));
		Assert.Equal("alice", GamePrefs.Username);
		Assert.Equal("secret1", GamePrefs.Password);
		// The preferences on the device do not hold it as plain text.
		Assert.DoesNotContain("secret1", UnityEngine.PlayerPrefs.GetString("key_password", ""));
		// Server accounts are read under World.server.gate.
		lock (World.server.gate)
			Assert.Equal("secret1", World.server.users["alice"].password);
	}

	[Fact]
	public void WrongPasswordOrEmptyFieldIsRefusedWithToast()
	{
		World.Login("bob", "right1");
		World.Until(() => GamePrefs.isLoggedIn);

		World.Login("bob", "wrong1");
		World.Until(() => World.Text("Toast/m_TxtContent") == "Wrong user name or password");
		Assert.False(GamePrefs.isLoggedIn);
		Assert.True(World.Active("PopupLogin"));

		// Typing with no text leaves the password field empty, and that empty field is refused at
		// once, with no wait for a reply.
		World.Run("type PopupLogin/m_InputPassword");
		World.Run("click PopupLogin DoClickLogin");
		Assert.Equal("Provide a Password", World.Text("Toast/m_TxtContent"));
	}
}
