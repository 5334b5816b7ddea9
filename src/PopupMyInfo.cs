/*
 * Shows the player's profile. Each time the popup is enabled it requests GET_USER_INFO, and the
 * reply fills name, ID, balance, level, experience bar and phone. To change the avatar, the player
 * picks a gallery image, which is re-encoded and posted as a form. The UPLOAD_AVATAR HTTP reply
 * carries the link that the avatar then loads. Awake turns off password and avatar editing when
 * the last login was through Facebook.
 */
using bem.proto;
using SimpleJSON;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
public class PopupMyInfo : GameListener
{
	[SerializeField]
	private IAvatar m_Avatar;
	[SerializeField]
	private Image m_BarFillExp;
	[SerializeField]
	private GameObject m_GoUpdatePhone;
	[SerializeField]
	private GameObject m_GoUpdateAvatar;
	[SerializeField]
	private GameObject m_GoUpdatePwd;
	[SerializeField]
	private Text m_TxtUsername;
	[SerializeField]
	private Text m_TxtScreenname;
	[SerializeField]
	private Text m_TxtID;
	[SerializeField]
	private Text m_TxtMoney;
	[SerializeField]
	private Text m_TxtLvl;
	[SerializeField]
	private Text m_TxtExp;
	[SerializeField]
	private Text m_TxtPhone;
	[SerializeField]
	private TweenAlphaCanvasGroup m_TweenFade;
	public void DoUpdateAvatar()
	{
		NativeGallery.GetImageFromGallery(delegate(string path)
		{
			// An empty path means no image was picked.
			if (string.IsNullOrEmpty(path))
			{
				return;
			}
			Texture2D texture2D = NativeGallery.LoadImageAtPath(path, -1, false, true, false);
			if (texture2D == null)
			{
				Debug.Log("Couldn't load texture from " + path);
				return;
			}
			// The upload name is the username plus the file's own extension, with its case kept.
			// The encoding depends only on the lower-cased extension. Example: "a.JPEG" is sent as
			// "<username>.JPEG" with JPG bytes, and any extension other than .jpg or .jpeg is sent
			// as PNG bytes.
			string extension = Path.GetExtension(path);
			string username = GameData.main.iModel.username;
			string fileName = username + extension;
			extension = extension.ToLowerInvariant();
			byte[] data = (extension.Equals(".jpg") || extension.Equals(".jpeg")) ? texture2D.EncodeToJPG() : texture2D.EncodeToPNG();
			// Only the encoded bytes are needed from here on, so the texture is destroyed before
			// the upload.
			Destroy(texture2D);
			WWWForm form = new WWWForm();
			form.AddBinaryData("fileUpload", data, fileName);
			form.AddField("username", username);
			Game.main.http.POST(HttpResponseData.UPLOAD_AVATAR, Config.main.uploadAvatarUrl, form);
		}, "Select a photo", "image/*", -1);
	}
	public void DoUpdatePassword()
	{
		PopupUpdatePwd.Show();
	}
	public void DoUpdatePhone()
	{
		Game.main.FB.PhoneLogin();
		this.m_TweenFade.Play(0f);
	}
	public static void Show()
	{
		string popupName = "PopupMyInfo";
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
	public override bool ProcessSocketData(int serviceId, byte[] data)
	{
		if (base.ProcessSocketData(serviceId, data))
		{
			return true;
		}
		if (serviceId == IService.GET_USER_INFO)
		{
			User user = ISocket.Parse<User>(data);
			this.m_Avatar.SetData(user);
			// Falls back to the username when the screen name is empty.
			string screenName = string.IsNullOrEmpty(user.screenName) ? user.username : user.screenName;
			this.m_TxtScreenname.text = screenName;
			this.m_TxtUsername.text = user.username;
			this.m_TxtID.text = "ID: " + user.id;
			this.m_TxtMoney.text = Util.FormatKoinK(user.balance);
			this.m_TxtLvl.text = "Level: " + user.level;
			long experience = 0L;
			// A failed parse leaves 0. The value is read as a percent: "45" shows "45%" and a fill
			// of 0.45.
			long.TryParse(user.experience, out experience);
			this.m_TxtExp.text = experience + "%";
			this.m_BarFillExp.fillAmount = experience / 100f;
			this.m_TxtPhone.text = (string.IsNullOrEmpty(user.mobile) ? "___" : user.mobile);
			this.m_GoUpdatePhone.SetActive(GameData.main.CheckOpenUpdatePhone(user.mobile));
		}
		return false;
	}
	public override bool ProcessHttpResponseData(int id, string data)
	{
		if (base.ProcessHttpResponseData(id, data))
		{
			return true;
		}
		if (id == HttpResponseData.UPLOAD_AVATAR)
		{
			// Reads the "link" field of the upload reply's JSON and loads the avatar from it.
			string link = JSON.Parse(data)["link"].Value;
			this.m_Avatar.LoadHttpAvatar(link, null);
		}
		return false;
	}
	protected override void Awake()
	{
		base.Awake();
		// Facebook logins cannot change the password or the avatar. The avatar click is also
		// disabled for them.
		bool canEdit = GamePrefs.LastLoginType != (int)Constants.LoginType.Facebook;
		this.m_GoUpdatePwd.SetActive(canEdit);
		this.m_GoUpdateAvatar.SetActive(canEdit);
		this.m_Avatar.SetInteratable(canEdit);
		this.m_Avatar.SetOnClickAvatarCallback(delegate(GameObject go)
		{
			this.DoUpdateAvatar();
		});
	}
	/// <summary>
	/// Requests fresh user info on every open, so the profile reflects the latest server state.
	/// </summary>
	private void OnEnable()
	{
		base.transform.SetAsLastSibling();
		Game.main.session.GetUserInfo(GameData.main.iModel.username);
	}
}
