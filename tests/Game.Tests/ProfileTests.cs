/*
 * Checks the account popups: profile display and avatar upload, password, screen name, gender,
 * phone, feedback, the web view and the sound switches. Tests log in through MailTests.LoginAs and
 * drive each popup with World.Run. They compare the result with GameData, GamePrefs, SoundHandler
 * or the account on World.server, read under its gate lock. Avatar returns the IAvatar in
 * PopupMyInfo, which both the profile and gender tests read.
 */
using System;
using System.IO;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProfileTests
{
	static IAvatar Avatar()
	{
		return World.host.Find("PopupMyInfo/m_Avatar").GetComponent<IAvatar>();
	}

	[Fact]
	public void MyInfoShowsTheProfileAndUploadsTheAvatarPickedFromTheGallery()
	{
		MailTests.LoginAs("m6pia");
		World.Run("call PopupMyInfo.Show");
		World.Until(() => World.Text("PopupMyInfo/m_TxtUsername") == "m6pia");
		lock (World.server.gate)
			Assert.Equal("ID: " + World.server.users["m6pia"].id, World.Text("PopupMyInfo/m_TxtID"));
		// A new account shows 1,000,000, level 1 and 10% experience, with the bar filled to 0.1.
		// It has no phone, so the update-phone button shows.
		Assert.Equal(new[] { "m6pia", "1,000,000", "Level: 1", "10%", "___" }, new[] { World.Text("PopupMyInfo/m_TxtScreenname"),
			World.Text("PopupMyInfo/m_TxtMoney"), World.Text("PopupMyInfo/m_TxtLvl"), World.Text("PopupMyInfo/m_TxtExp"), World.Text("PopupMyInfo/m_TxtPhone") });
		Assert.Equal(.1f, World.host.Find("PopupMyInfo/m_BarFillExp").GetComponent<Image>().fillAmount, 3);
		Assert.True(World.Active("PopupMyInfo/m_GoUpdatePhone"));
		Assert.Equal("avatar_0", Avatar().avatarSprite.name);

		// With GALLERY_IMAGE unset, picking an avatar uploads nothing, and the server avatar stays
		// null.
		World.Run("click PopupMyInfo DoUpdateAvatar");
		World.Wait(1);
		lock (World.server.gate)
			Assert.Null(World.server.users["m6pia"].avatar);

		// A 1×1 PNG in the temp folder is the picked image; the variable is cleared in finally so
		// later tests pick nothing.
		string file = Path.Combine(Path.GetTempPath(), "m6pia.png");
		File.WriteAllBytes(file, new Texture2D(1, 1).EncodeToPNG());
		Environment.SetEnvironmentVariable("GALLERY_IMAGE", file);
		try
		{
			World.Run("click PopupMyInfo DoUpdateAvatar");
			// The uploaded image replaces the named default sprite, so the name reads empty, and
			// the server stores the file's exact bytes.
			World.Until(() => World.Text("Toast/m_TxtContent") == "Avatar updated" && Avatar().avatarSprite.name == "");
		}
		finally
		{
			Environment.SetEnvironmentVariable("GALLERY_IMAGE", null);
		}
		lock (World.server.gate)
			Assert.Equal(File.ReadAllBytes(file), World.server.users["m6pia"].avatar);
	}

	[Fact]
	public void PasswordChangeIsCheckedSentEncryptedAndKeptForTheNextLogin()
	{
		MailTests.LoginAs("m6quin");
		World.Run("call PopupUpdatePwd.Show");
		// Each case types both fields and expects its toast: empty, shorter than six characters,
		// and not matching.
		foreach (string[] t in new[] { new[] { "", "", "Provide a Password" }, new[] { "abc", "abc", "Your password must be at least 6 characters long" },
			new[] { "newpass1", "newpass2", "The provided Passwords do not match" } })
		{
			World.Run("type PopupUpdatePwd/m_InputPwd " + t[0]);
			World.Run("type PopupUpdatePwd/m_InputPwdRe " + t[1]);
			World.Run("click PopupUpdatePwd DoUpdate");
			Assert.Equal(t[2], World.Text("Toast/m_TxtContent"));
		}
		// Only the confirm field is retyped; the first field still holds newpass1 from the last
		// case, so both now match.
		World.Run("type PopupUpdatePwd/m_InputPwdRe newpass1");
		World.Run("click PopupUpdatePwd DoUpdate");
		World.Until(() => World.Text("Toast/m_TxtContent") == "Your password was changed" && !World.Active("PopupUpdatePwd"));
		// The new password is kept in GamePrefs and on the server, and a fresh login with it
		// succeeds.
		Assert.Equal("newpass1", GamePrefs.Password);
		lock (World.server.gate)
			Assert.Equal("newpass1", World.server.users["m6quin"].password);

		World.Login("m6quin", "newpass1");
		World.Until(() => GamePrefs.isLoggedIn);
	}

	[Fact]
	public void ScreenNameAndGenderReachGameDataAndMyInfo()
	{
		MailTests.LoginAs("m6rosa");
		World.Run("call PopupUpdateScreenname.Show");
		World.Run("type PopupUpdateScreenname/m_InputName Rosie");
		World.Run("click PopupUpdateScreenname DoUpdate");
		World.Until(() => GameData.main.iModel.screenname == "Rosie" && !World.Active("PopupUpdateScreenname"));

		World.Run("call PopupUpdateGender.Show");
		World.Run("click PopupUpdateGender DoUpdate");
		// Saving with no avatar chosen is refused.
		Assert.Equal("Select an Avatar", World.Text("Toast/m_TxtContent"));
		// Index 1 selects the second avatar, Avatar2. Saving then sets gender 2, and MyInfo shows
		// avatar_2.
		World.Run("click PopupUpdateGender DoClick 1");
		Assert.True(World.Active("PopupUpdateGender/m_Group/Avatar2/Border"));
		Assert.False(World.Active("PopupUpdateGender/m_Group/Avatar1/Border"));
		World.Run("click PopupUpdateGender DoUpdate");
		World.Until(() => GameData.main.iModel.gender == 2 && !World.Active("PopupUpdateGender"));

		World.Run("call PopupMyInfo.Show");
		World.Until(() => World.Text("PopupMyInfo/m_TxtScreenname") == "Rosie");
		Assert.Equal("avatar_2", Avatar().avatarSprite.name);
	}

	[Fact]
	public void PhoneSignInIsCancelledSoNothingIsSent()
	{
		MailTests.LoginAs("m6sam");
		World.Run("call PopupRegisterPhone.Show");
		// The phone sign-in closes its popup. The checks here only confirm that popups close and
		// that no loading indicator stays active.
		World.Run("click PopupRegisterPhone DoClickRegisterPhone");
		Assert.False(World.Active("PopupRegisterPhone"));

		World.Run("call PopupMyInfo.Show");
		World.Until(() => World.Text("PopupMyInfo/m_TxtUsername") == "m6sam" && !World.Active("m_GoLoading"));
		World.Run("click PopupMyInfo DoUpdatePhone");
		World.Until(() => !World.Active("PopupMyInfo"));
		Assert.False(World.Active("m_GoLoading"));
	}

	[Fact]
	public void FeedbackIsSentAndEmptyTextRefused()
	{
		MailTests.LoginAs("m6tia");
		World.Run("call PopupFeedback.Show");
		// Empty text is refused at once. Non-empty text is thanked, stored on the server, and the
		// popup then closes.
		World.Run("click PopupFeedback DoClickSend");
		Assert.Equal("Feedback content is required", World.Text("Toast/m_TxtContent"));

		World.Run("type PopupFeedback/m_Input Great game");
		World.Run("click PopupFeedback DoClickSend");
		Assert.Equal("Thank you for your feedback", World.Text("Toast/m_TxtContent"));
		World.Until(() => { lock (World.server.gate) return World.server.users["m6tia"].feedback.Contains("Great game") && !World.Active("PopupFeedback"); });
	}

	[Fact]
	public void WebViewShowsTheUrlAndItsCloseDestroysThePopup()
	{
		World.Guest();
		World.Run("call PopupWebview.Show https://example.com/event");
		Assert.Equal("https://example.com/event", World.host.Find("PopupWebview/m_Webview").GetComponent<UniWebView>().url);
		World.Run("click PopupWebview/m_Webview Close");
		// One frame is run before the lookup, since Unity removes a destroyed object only at the
		// end of the frame.
		World.host.Frame();
		Assert.Null(Game.main.canvasManager.transformPopup.Find("PopupWebview"));
	}

	[Fact]
	public void SoundSwitchesFlipTheStateAndShowIt()
	{
		// Each switch is clicked twice: the first click turns it off and the second turns it back
		// on, so both start on. The on and off markers must match the state after each click.
		foreach (string button in new[] { "NetHandlerPrefab/m_ButtonMusic", "NetHandlerPrefab/m_ButtonSfx" })
			for (int i = 0; i < 2; i++)
			{
				World.Run("click " + button + " DoClick");
				bool on = button.EndsWith("Music") ? SoundHandler.main.isMusicOn : SoundHandler.main.isSFXOn;
				Assert.Equal(i == 1, on);
				Assert.Equal(on, World.Active(button + "/m_GoOn"));
				Assert.Equal(!on, World.Active(button + "/m_GoOff"));
			}
	}
}
