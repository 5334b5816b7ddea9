using UnityEngine;
using UnityEngine.UI;

public class SMMiniPokerSymbol : SMSymbol {

	/// <summary>
	/// The image is always shown, and the blur argument is never used.
	/// </summary>
	protected override void SetSymbolSprite (int id) {
		m_ImgSymbol.gameObject.SetActive (true);
		m_ImgSymbol.sprite = GetSymbolSprite (id, false);
	}

	/// <summary>
	/// The id is mapped through Card.GetCardAsset, not a symbol sprite table.
	/// </summary>
	protected override Sprite GetSymbolSprite (int id, bool blur) {
		return Util.LoadSpriteCard (Card.GetCardAsset (id));
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
