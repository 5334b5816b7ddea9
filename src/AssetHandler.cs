/*
 * Lazily created singleton registry that maps bundle keys to AssetVersion records, each holding a
 * loaded AssetBundle with its version string and URL. Callers register bundles with
 * AddAssetBundle, check a stored version with IsLastVersion, then load assets by key and asset
 * name. Every getter returns null when the key is unknown or its record has no bundle. A static
 * table also keeps one integer per known bundle key.
 */
using UnityEngine;
using System.Collections.Generic;
public class AssetVersion {
	public string name;
	public string URL;
	public string version;
	public Hash128 hash;
	public AssetBundle bundle;
}

public class AssetHandler {
	private static AssetHandler instance;
	public const string Avatar = "avatar";
	public const string Cards = "cards";
	public const string Common = "common";
	public const string HighLow = "highlow";
	public const string Home = "home";
	public const string Sheet = "sheet";
	public const string Shop = "shop";
	public const string Slot1 = "slot1";
	public const string Slot2 = "slot2";
	public const string Slot3 = "slot3";
	public const string Slot4 = "slot4";
	public const string SlotClub33 = "slotclub33";
	public const string SlotCommon = "slotcommon";
	public const string SlotMiniPoker = "slotminipoker";
	/// <summary>
	/// One integer per bundle key, keyed by the constants above; the table is static and shared.
	/// </summary>
	public static Dictionary<string, int> dictVersion = new Dictionary<string, int>{
		{Avatar, 1}, {Cards, 1}, {Common, 2}, {HighLow, 1}, {Home, 3}, {Sheet, 1}, {Shop, 1}, {Slot1, 1},{Slot2, 1},{Slot3, 1},{Slot4, 1},{SlotClub33, 1},{SlotCommon, 1},{SlotMiniPoker, 1}
	};
	public const string SPLIT = "_version_";

	/// <summary>
	/// Created on first access; every later call returns the same instance.
	/// </summary>
	public static AssetHandler main {
		get {
			if (instance == null) {
				instance = new AssetHandler();
			}
			return instance;
		}
	}
	private Dictionary <string, AssetVersion> dictAsset = new Dictionary<string, AssetVersion>();

	/// <summary>
	/// For a key that is already registered, the stored record is updated in place: bundle, version
	/// and URL change, but the stored hash stays. A new key stores the passed object itself, so
	/// later edits to it show up in the registry.
	/// </summary>
	public void AddAssetBundle(AssetVersion av){
		if (dictAsset.ContainsKey(av.name)) {
			dictAsset [av.name].bundle = av.bundle;
			dictAsset [av.name].version = av.version;
			dictAsset [av.name].URL = av.URL;
		} else {
			dictAsset.Add (av.name, av);
		}
	}
	/// <summary>
	/// The version strings must match exactly, including case. An unregistered key returns false.
	/// </summary>
	public bool IsLastVersion(string key, string version){
		if (dictAsset.ContainsKey (key)) {
			return dictAsset [key].version.Equals (version);
		}
		return false;
	}
	public int countAsset {
		get{
			return dictAsset.Count;
		}
	}
	public TextAsset GetTextAsset(string key, string assetName){
		if (dictAsset.ContainsKey(key)) {
			AssetBundle ab = dictAsset [key].bundle;
			if (ab != null) {
				return ab.LoadAsset<TextAsset> (assetName);
			}
		}
		return null;
	}
	public Sprite GetSprite(string key, string assetName){
		if (dictAsset.ContainsKey(key)) {
			AssetBundle ab = dictAsset [key].bundle;
			if (ab != null) {
				return ab.LoadAsset<Sprite> (assetName);
			}
		}
		return null;
	}
	/// <summary>
	/// Loads every Sprite sub-asset of the named asset, for example all slices of a sliced sheet.
	/// </summary>
	public Sprite[] GetSpriteMultiple(string key, string assetName){
		if (dictAsset.ContainsKey(key)) {
			AssetBundle ab = dictAsset [key].bundle;
			if (ab != null) {
				return ab.LoadAssetWithSubAssets<Sprite> (assetName);
			}
		}
		return null;
	}
	public Object GetObject(string key, string assetName){
		if (dictAsset.ContainsKey(key)) {
			AssetBundle ab = dictAsset [key].bundle;
			if (ab != null) {
				return ab.LoadAsset (assetName);
			}
		}
		return null;
	}
	/// <summary>
	/// IHttpRequest.GetResource increments this counter on each call.
	/// </summary>
	public int countConnect;
}
