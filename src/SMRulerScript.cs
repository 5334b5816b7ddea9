/*
 * Fills four text fields with the X5, X4, X3 and X2 values of one entry; a null or empty value
 * hides its field instead of showing blank text.
 */
using UnityEngine;
using UnityEngine.UI;

public class SMRulerScript : MonoBehaviour {

	[SerializeField] private Text m_TxtX5, m_TxtX4, m_TxtX3, m_TxtX2;

	[SerializeField] private int m_Id;
	public int id {
		get { return m_Id; }
	}

	public void SetX5(string x5) {
		bool active = !string.IsNullOrEmpty (x5);
		m_TxtX5.gameObject.SetActive (active);
		m_TxtX5.text = x5;
	}

	public void SetX4(string x4) {
		bool active = !string.IsNullOrEmpty (x4);
		m_TxtX4.gameObject.SetActive (active);
		m_TxtX4.text = x4;
	}

	public void SetX3(string x3) {
		bool active = !string.IsNullOrEmpty (x3);
		m_TxtX3.gameObject.SetActive (active);
		m_TxtX3.text = x3;
	}

	public void SetX2(string x2) {
		bool active = !string.IsNullOrEmpty (x2);
		m_TxtX2.gameObject.SetActive (active);
		m_TxtX2.text = x2;
	}

	/// <summary>
	/// Sets all four at once, each following the same hide-on-empty rule.
	/// </summary>
	public void SetX(string x5, string x4, string x3, string x2) {
		SetX5 (x5);
		SetX4 (x4);
		SetX3 (x3);
		SetX2 (x2);
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
