/*
 * Shows a money amount in a UI text and handles clicks on it: a click is ignored when login is
 * needed first, otherwise a set callback runs, or the top-up shop opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoxMoney : MonoBehaviour
{
	[SerializeField]
	private Image m_ImgIcon;

	[SerializeField]
	private Text m_TxtMoney;

	private ICallback.CallFunc onClickCallback;

	public void DoClick()
	{
		if (PopupLogin.NeedLoginFirst())
		{
			return;
		}
		if (onClickCallback != null)
		{
			onClickCallback();
		}
		else
		{
			PopupShop.Show(ShopConfig.TypeShop.Topup.ToString());
		}
	}

	/// <summary>
	/// Passing null brings back the default of opening the top-up shop.
	/// </summary>
	public void SetOnClickCallback(ICallback.CallFunc func)
	{
		onClickCallback = func;
	}

	/// <summary>
	/// Formats the amount with Util.FormatKoinK before showing it.
	/// </summary>
	public void SetMoney(long money)
	{
		SetMoney(Util.FormatKoinK(money));
	}

	public void SetMoney(string money)
	{
		m_TxtMoney.text = money;
	}

	public void SetActive(bool active)
	{
		base.gameObject.SetActive(active);
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
