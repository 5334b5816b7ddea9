/*
 * Shows a list of MNTXTopMoney rows that the caller already has, titled with the name derived from
 * a game code. It sends no request and receives no socket data.
 */
using System.Collections.Generic;
using UIEngine.UIPool;
using UnityEngine;
using UnityEngine.UI;
public class PopupMNTXTopMoney : MonoBehaviour
{
	[SerializeField]
	private VerticalPoolGroup m_Pool;
	[SerializeField]
	private Text m_TxtTitle;
	public static void Show(List<MNTXTopMoney> adapter, string gamecode)
	{
		string popupName = "PopupMNTXTopMoney";
		Transform transformPopup = Game.main.canvasManager.transformPopup;
		Transform transform = transformPopup.Find(popupName);
		if (transform == null)
		{
			GameObject gameObject = Util.LoadPrefabWithParent("Prefabs/Game/" + popupName, transformPopup);
			gameObject.name = popupName;
			transform = gameObject.transform;
		}
		transform.gameObject.SetActive(true);
		transform.GetComponent<PopupMNTXTopMoney>().InitData(adapter, gamecode);
	}
	public void InitData(List<MNTXTopMoney> adapter, string gamecode)
	{
		this.m_TxtTitle.text = "TOP " + Util.GetNameFromCode(gamecode, true);
		this.m_Pool.SetAdapter<MNTXTopMoney>(adapter, true);
	}
	/// <summary>
	/// The cell binding is set in Awake, which Unity runs once the object is active. Show activates
	/// the popup before InitData calls SetAdapter.
	/// </summary>
	private void Awake()
	{
		this.m_Pool.SetCellDataCallback<MNTXTopMoney>(delegate(GameObject go, MNTXTopMoney data)
		{
			go.GetComponent<CellMNTXTopMoney>().SetData(data);
		});
	}
	private void Start()
	{
	}
	private void Update()
	{
	}
	private void OnEnable()
	{
		base.transform.SetAsLastSibling();
	}
}
