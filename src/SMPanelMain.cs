/*
 * Runs a spin across all reel columns. PrepareToSpin gives each column the same speed profile and
 * hides the pay lines, SetResult sets each column's target, and DoSpin advances every column each
 * frame. Columns stop in turn, because each stop arms the next column, and the game result
 * callback fires once all have stopped. Matrix, win, scatter and pay line updates are also passed
 * on to the columns and the pay line panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SMPanelMain : MonoBehaviour {
	[SerializeField] private RectTransform m_Viewport;

	[SerializeField] private SMColumnSymbol[] m_ArraySMColumnSymbol;

	[SerializeField] private SMPanelPayLine m_SMPanelPayLine;

	public string gamecode { get; private set; }

	private ICallback.CallFunc4<bool> preventUpdateSpinCB;
	public void SetPreventUpdateSpinCallback(ICallback.CallFunc4<bool> func) {
		this.preventUpdateSpinCB = func;
	}

	private ICallback.CallFunc4<bool> checkWorking;
	public void SetCheckWorkingCallback(ICallback.CallFunc4<bool> func) {
		this.checkWorking = func;

		if (m_SMPanelPayLine != null) {
			m_SMPanelPayLine.SetCheckWorkingCallback (func);
		}
	}

	private ICallback.CallFunc showGameResultCB;
	public void SetShowGameResultCallback(ICallback.CallFunc func) {
		this.showGameResultCB = func;
	}

	public int GetNumColumn() {
		return m_ArraySMColumnSymbol.Length;
	}

	public SMColumnSymbol GetColumn(int colId) {
		foreach (SMColumnSymbol col in m_ArraySMColumnSymbol) {
			if (col.id == colId) {
				return col;
			}
		}
		return null;
	}

	/// <summary>
	/// Scatter animation is toggled only when three or more scatter views sit on result rows across
	/// all columns; the return value says whether it was.
	/// </summary>
	public bool SetScatterAnim(bool active) {
		List<SMSymbol> lstScatter = new List<SMSymbol>();
		foreach (SMColumnSymbol col in m_ArraySMColumnSymbol) {
			lstScatter.AddRange (col.GetListSymbolScatter ());
		}
		if (lstScatter.Count >= 3) {
			foreach (SMSymbol symbol in lstScatter) {
				symbol.SetScatterAnim (active);
			}
			return true;
		}
		return false;
	}

	public void SetWinAnim(int colId, int direct, int symbolId) {
		SMColumnSymbol column = GetColumn (colId);
		if (column != null) {
			column.SetWinAnim (direct, symbolId);
		}
	}

	/// <summary>
	/// Columns whose config matrix is null or empty keep their current strip.
	/// </summary>
	public void SetMatrix(SMConfigData config) {
		foreach (SMColumnSymbol col in m_ArraySMColumnSymbol) {
			List<int> matrix = config.GetMatrixFromColId (col.id);
			if (matrix != null && matrix.Count > 0) {
				col.SetMatrix (matrix);
			}
		}
	}

	public void SetLineData(int index, bool active, string label = "") {
		if (m_SMPanelPayLine != null) {
			m_SMPanelPayLine.SetLineData (index, active, label);
		}
	}

	public void SetResult(int colId, int indexResult) {
		SMColumnSymbol column = GetColumn (colId);
		if (column != null) {
			column.SetResult (indexResult);
		}
	}

	private int countStop = 0;
	public void PrepareToSpin(float speed, float decel, float beginCheck, float threshold) {
		countStop = 0;

		if (m_SMPanelPayLine != null) {
			m_SMPanelPayLine.StopAllLine ();
		}

		foreach (SMColumnSymbol col in m_ArraySMColumnSymbol) {
			col.PrepareToSpin (new SMColumnSpeed(speed, decel, beginCheck, threshold));
		}
	}

	public void DoSpin(float delta) {
		// A true result from the callback pauses every column for this frame.
		if (preventUpdateSpinCB != null && preventUpdateSpinCB ()) {
			return;
		}

		foreach (SMColumnSymbol col in m_ArraySMColumnSymbol) {
			col.Play (delta, (int id) => {
				ColumnStop(id);
			});
		}
	}

	/// <summary>
	/// Handles one column stopping by arming the column with the next id. That column's highlight
	/// plays first if array positions colId down to 0 hold two or more bonus or scatter views
	/// between them; for example, one scatter in each of the first two columns highlights the
	/// third. When countStop reaches the column count, the result callback runs.
	/// </summary>
	protected void ColumnStop(int colId) {
		int colNext = colId + 1;
		int sizeCol = GetNumColumn ();
		SMColumnSymbol column = GetColumn (colNext);
		if (column != null) {
			int countBonus = 0;
			int countScatter = 0;
			for (int col = colId; col >= 0; col--) {
				if (col < sizeCol) {
					SMColumnSymbol tempColumn = m_ArraySMColumnSymbol [col];
					countBonus += tempColumn.CountBonus ();
					countScatter += tempColumn.CountScatter ();
				}
			}
			if (countBonus >= 2 || countScatter >= 2) {
				column.SetColumnAnim ();
			}
			column.SetFinding (true);
		}

		countStop++;
		if (countStop >= sizeCol && showGameResultCB != null) {
			showGameResultCB ();
		}
	}

	public void IniData(string gamecode) {
		this.gamecode = gamecode;
		foreach (SMColumnSymbol col in m_ArraySMColumnSymbol) {
			col.InitData (gamecode, m_Viewport.rect.width, m_Viewport.rect.height);
		}
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
