/*
 * Fills an Image's sprite, in Awake, from a named asset in a chosen bundle. ExecuteInEditMode
 * makes this run in the editor too. The bundle key decides which Util loader is called, and all
 * slot bundles share one loader that also receives the key. In the editor, OnValidate copies the
 * current sprite's name back into the asset name so the two stay in step.
 */
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
[ExecuteInEditMode]
[RequireComponent (typeof(Image))]
[AddComponentMenu ("Assets/Asset Loader", 1)]
public class AssetLoader : MonoBehaviour {

	[SerializeField] private Image m_ImageTarget;
	[SerializeField] private string m_AssetName;
	[SerializeField] private bool m_CheckSpriteExists = true;
	/// <summary>
	/// Must equal one of AssetHandler's key constants; any other value loads nothing.
	/// </summary>
	[SerializeField][AssetBundleSelector] private string assetBundle;
	[SerializeField] private bool m_SetNativeSize;

	private void OnSetSprite () {
		if (m_ImageTarget == null) {
			m_ImageTarget = gameObject.GetComponent<Image> ();
		}
		if (string.IsNullOrEmpty(assetBundle) || string.IsNullOrEmpty(m_AssetName) || m_ImageTarget == null) {
			return;
		}
		// Skips the load when the image already shows a sprite with the same name, unless that
		// check is turned off.
		if (m_CheckSpriteExists && m_ImageTarget.sprite != null && m_ImageTarget.sprite.name.Equals(m_AssetName)) {
			return;
		}
		Sprite spr = null;
		if (assetBundle.Equals (AssetHandler.Avatar)) {
			spr = Util.LoadSpriteAvatar (m_AssetName);
		} else if (assetBundle.Equals (AssetHandler.Cards)) {
			spr = Util.LoadSpriteCard (m_AssetName);
		} else if (assetBundle.Equals (AssetHandler.Common)) {
			spr = Util.LoadSpriteCommon (m_AssetName);
		} else if (assetBundle.Equals (AssetHandler.HighLow)) {
			spr = Util.LoadSpriteHighLow (m_AssetName);
		} else if (assetBundle.Equals (AssetHandler.Home)) {
			spr = Util.LoadSpriteHome (m_AssetName);
		} else if (assetBundle.Equals (AssetHandler.Shop)) {
			spr = Util.LoadSpriteShop (m_AssetName);
		} else if (assetBundle.Equals (AssetHandler.SlotCommon) || assetBundle.Equals (AssetHandler.Slot1) || assetBundle.Equals (AssetHandler.Slot2) || assetBundle.Equals (AssetHandler.Slot3) || assetBundle.Equals (AssetHandler.Slot4)
		           || assetBundle.Equals (AssetHandler.SlotClub33) || assetBundle.Equals (AssetHandler.SlotMiniPoker)) {
			spr = Util.LoadSpriteSlot (assetBundle, m_AssetName);
		}
		// A failed or unmatched load leaves the existing sprite and size untouched.
		if (spr != null) {
			m_ImageTarget.sprite = spr;
			if (m_SetNativeSize) {
				m_ImageTarget.SetNativeSize ();
			}
		}
	}
	
	private void Awake () {
		OnSetSprite ();
	}

	private void Start () {

	}

	private void Update () {

	}
	/// <summary>
	/// Editor hook: whichever sprite the Image holds becomes the asset name that Awake loads later.
	/// </summary>
	private void OnValidate () {
		if (m_ImageTarget != null && m_ImageTarget.sprite != null) {
			m_AssetName = m_ImageTarget.sprite.name;
		}
	}
}
