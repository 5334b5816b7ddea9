/*
 * Drives one slot reel column: a looping strip of symbol ids (matrix) is shown through a fixed set
 * of SMSymbol views that scroll down and are recycled to the top once they leave the mask.
 * InitData sets the recycle bounds and SetMatrix lays out the strip. PrepareToSpin and SetResult
 * arm a spin, and Play is then called every frame. Once the column is armed and slow enough, Stop
 * snaps the views onto the result rows and reports the column id after a delay. colResult holds
 * the before, result and after strip indices read by the scatter, bonus and win queries.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UIEngine.Extensions;

public class SMColumnSymbol : MonoBehaviour {
	[SerializeField] private Constants.SMColumnID m_ColumnId;
	[SerializeField] private FrameByFrame m_FrameColumn;

	/// <summary>
	/// Each view's index is its position in matrix, not its row on screen. For games other than
	/// minipoker, Stop reads the fourth-highest position, so those columns need at least four
	/// views.
	/// </summary>
	[SerializeField] private SMSymbol[] m_ArraySMSymbol;

	public int id {
		get { return (int) m_ColumnId; }
	}

	public string gamecode { get; private set; } = "";

	private List<int> matrix { get; set; } = new List<int>();

	private SMColumnResult colResult = new SMColumnResult();

	private SMColumnSpeed colSpeed = new SMColumnSpeed();

	/// <summary>
	/// Strip index last given to a recycled view; Play steps it back by one, wrapping, each time a
	/// view re-enters at the top.
	/// </summary>
	private int indexPool = 0;

	private float yTop = 0;

	private float yBot = 0;

	/// <summary>
	/// Only views whose strip index is one of the three result indices count, so off-screen views
	/// showing a scatter are skipped.
	/// </summary>
	public List<SMSymbol> GetListSymbolScatter() {
		List<SMSymbol> scatters = new List<SMSymbol>();
		foreach (SMSymbol symbol in m_ArraySMSymbol) {
			if (symbol.index == colResult.indexBefore ||
				symbol.index == colResult.indexResult ||
				symbol.index == colResult.indexAfter) {
				if (symbol.id == GameSlotScene.GetSymbolScatterId ()) {
					scatters.Add (symbol);
				}
			}
		}
		return scatters;
	}

	public List<SMSymbol> GetListSymbolBonus() {
		List<SMSymbol> bonuses = new List<SMSymbol>();
		foreach (SMSymbol symbol in m_ArraySMSymbol) {
			if (symbol.index == colResult.indexBefore ||
				symbol.index == colResult.indexResult ||
				symbol.index == colResult.indexAfter) {
				if (symbol.id == GameSlotScene.GetSymbolBonusId ()) {
					bonuses.Add (symbol);
				}
			}
		}
		return bonuses;
	}

	public int CountScatter() {
		int count = 0;
		foreach (SMSymbol symbol in m_ArraySMSymbol) {
			if (symbol.index == colResult.indexBefore ||
				symbol.index == colResult.indexResult ||
				symbol.index == colResult.indexAfter) {
				if (symbol.id == GameSlotScene.GetSymbolScatterId ()) {
					count += 1;
				}
			}
		}
		return count;
	}

	public int CountBonus() {
		int count = 0;
		foreach (SMSymbol symbol in m_ArraySMSymbol) {
			if (symbol.index == colResult.indexBefore ||
				symbol.index == colResult.indexResult ||
				symbol.index == colResult.indexAfter) {
				if (symbol.id == GameSlotScene.GetSymbolBonusId ()) {
					count += 1;
				}
			}
		}
		return count;
	}

	/// <summary>
	/// View 0 gets the last entry and the other views take 0, 1, 2 onward, wrapping. Example: 10
	/// entries and 5 views give indices 9, 0, 1, 2, 3, with indexPool 9, so the next recycled view
	/// takes 8.
	/// </summary>
	public void SetMatrix(List<int> matrix) {
		this.matrix.Clear ();
		this.matrix.AddRange (matrix);

		int i = 0;
		indexPool = matrix.Count - 1;
		m_ArraySMSymbol [0].SetData (matrix [indexPool], indexPool);
		for (int row = 1; row < m_ArraySMSymbol.Length; row++) {
			if (i < matrix.Count) {
				m_ArraySMSymbol [row].SetData (matrix [i], i);
			}
			i += 1;
			if (i > matrix.Count - 1) {
				i = 0;
			}
		}
	}

	/// <summary>
	/// Neighbours wrap: with 10 entries, result 0 gives before 9 and after 1, and result 9 gives
	/// before 8 and after 0. The new object clears founded, and only column _1 starts armed. Later
	/// columns are armed by SetFinding, so this must run before that call, or it disarms the column
	/// and Play never stops it.
	/// </summary>
	public void SetResult(int indexResult) {
		int sizeMatrix = this.matrix.Count;
		this.colResult = new SMColumnResult {
			indexResult = indexResult,
			indexBefore = (indexResult - 1) >= 0 ? (indexResult - 1) : (sizeMatrix - 1),
			indexAfter = (indexResult + 1) <= (sizeMatrix - 1) ? (indexResult + 1) : (0),
			finding = m_ColumnId == Constants.SMColumnID._1
		};
	}

	/// <summary>
	/// A symbol id of 0 or more animates every view in the column with that id. Otherwise the view
	/// on row result plus direct is animated, wrapping past either end; for example, result 0 with
	/// direct -1 picks the last entry.
	/// </summary>
	public void SetWinAnim(int direct, int symbolId) {
		if (symbolId >= 0) {
			foreach (SMSymbol symbol in m_ArraySMSymbol) {
				if (symbol.id == symbolId) {
					symbol.SetWinAnim ();
				}
			}
		} else {
			int row = colResult.indexResult + direct;
			if (row < 0) {
				row = matrix.Count - 1;
			}
			if (row > matrix.Count - 1) {
				row = 0;
			}
			foreach (SMSymbol symbol in m_ArraySMSymbol) {
				if (symbol.index == row) {
					symbol.SetWinAnim ();
				}
			}
		}
	}

	public void SetColumnAnim() {
		if (m_FrameColumn != null) {
			m_FrameColumn.Play ();
			m_FrameColumn.SetActive (true);
		}
	}

	public void SetFinding(bool finding) {
		this.colResult.finding = finding;
	}


	/// <summary>
	/// Stop leaves speed at zero, so Play does nothing until a new speed profile is stored here.
	/// </summary>
	public void PrepareToSpin(SMColumnSpeed speed) {
		colSpeed = speed;
		foreach (SMSymbol symbol in m_ArraySMSymbol) {
			symbol.SetData (symbol.id, symbol.index, true);
		}
	}

	/// <summary>
	/// Speed changes by decel per second and is held at no less than threshold, then every view
	/// moves down by speed times delta. A view at or below yBot is placed above the highest view
	/// and given the previous strip entry, so the strip reads downward in index order.
	/// </summary>
	public void Play(float delta, ICallback.CallFunc2<int> onComplete) {
		if (colSpeed.speed <= 0) {
			return;
		}

		colSpeed.speed += colSpeed.decel * delta;

		// Because speed never falls below threshold, the stop check further down is reached only
		// if beginCheck is at least threshold.
		if (colSpeed.speed <= colSpeed.threshold) {
			colSpeed.speed = colSpeed.threshold;
		}

		float distance = colSpeed.speed * delta;

		foreach (SMSymbol symbol in m_ArraySMSymbol) {
			symbol.anchoredPosition = Vector2.MoveTowards (symbol.anchoredPosition,
				new Vector2(symbol.anchoredPosition.x, symbol.anchoredPosition.y - distance), distance);

			if (symbol.anchoredPosition.y <= yBot) {
				int indexPool = ((this.indexPool - 1) >= 0) ? (this.indexPool - 1) : (matrix.Count - 1);
				this.indexPool = indexPool;
				// Read before this view moves, so lst[0] is the top view; adding one symbol height
				// stacks the recycled view directly above it.
				List<float> lst = GetYSort ();
				symbol.SetData (matrix [indexPool], indexPool, true);
				symbol.anchoredPosition = new Vector2(symbol.anchoredPosition.x, lst[0] + SMSymbol.GetHeightDef(gamecode));

				// The column stops on the first recycle after slowing to beginCheck, and only
				// while it is armed.
				if ((colSpeed.speed <= colSpeed.beginCheck) && colResult.finding && !colResult.founded) {
					colResult.finding = false;
					colResult.founded = true;
				}
			}
		}

		// Zero speed makes later Play calls return at once, so onComplete fires once per spin.
		if (!colResult.finding && colResult.founded) {
			colSpeed.speed = 0;
			Stop (onComplete);
		}
	}

	/// <summary>
	/// Ranks the views by height to place them. The second-highest view gets the before entry, the
	/// third gets the result at y 0 and the fourth gets the after entry; any others get the entry
	/// above before and rest at yTop. The id is reported after 0.4 seconds, before the 0.5 second
	/// settle tween ends.
	/// </summary>
	private void Stop(ICallback.CallFunc2<int> onComplete) {
		List<float> lst = GetYSort ();
		// In minipoker, the second-highest view lands at y 0 with the result, and every other view
		// lands one symbol height above it with the before entry.
		if (gamecode.Equals("minipoker")) {
			foreach (SMSymbol symbol in m_ArraySMSymbol) {
				float yTo = this.yTop;
				if (symbol.anchoredPosition.y == lst [1]) {
					yTo = 0;
					symbol.SetData (matrix [colResult.indexResult], colResult.indexResult);
				} else {
					yTo = SMSymbol.GetHeightDef(gamecode);
					symbol.SetData (matrix [colResult.indexBefore], colResult.indexBefore);
					int indexbefore1 = (colResult.indexBefore - 1) >= 0 ? (colResult.indexBefore - 1) : (matrix.Count - 1);
					this.indexPool = (indexbefore1 - 1) >= 0 ? (indexbefore1 - 1) : (matrix.Count - 1);
				}
				PlayTweenStop (symbol, yTo, 25f);
			}

		} else {
			foreach (SMSymbol symbol in m_ArraySMSymbol) {
				float yTo = this.yTop;
				if (symbol.anchoredPosition.y == lst [1]) {
					yTo = SMSymbol.GetHeightDef(gamecode);
					symbol.SetData (matrix [colResult.indexBefore], colResult.indexBefore);
				} else if (symbol.anchoredPosition.y == lst [2]) {
					yTo = 0;
					symbol.SetData (matrix [colResult.indexResult], colResult.indexResult);
				} else if (symbol.anchoredPosition.y == lst [3]) {
					yTo = -SMSymbol.GetHeightDef(gamecode);
					symbol.SetData (matrix [colResult.indexAfter], colResult.indexAfter);

				} else {
					int indexbefore1 = (colResult.indexBefore - 1) >= 0 ? (colResult.indexBefore - 1) : (matrix.Count - 1);
					symbol.SetData (matrix [indexbefore1], indexbefore1);
					this.indexPool = indexbefore1;
				}
				PlayTweenStop (symbol, yTo, 50f);
			}
		}

		StartCoroutine (Util.Delay (() => {
			if (onComplete != null) {
				onComplete (id);
			}
		}, 0.4f));
	}

	/// <summary>
	/// The view jumps yOffset below its target and eases up into place; any running tween is killed
	/// first so repeated stops do not stack.
	/// </summary>
	private void PlayTweenStop(SMSymbol symbol, float yTo, float yOffset) {
		symbol.anchoredPosition = new Vector2 (symbol.anchoredPosition.x, yTo - yOffset);
		symbol.rectTransform.DOKill ();
		symbol.rectTransform.DOAnchorPosY (yTo, 0.5f).SetEase (Ease.InOutBack);
	}

	private List<float> GetYSort() {
		List<float> points = new List<float>();
		foreach (SMSymbol symbol in m_ArraySMSymbol) {
			points.Add (symbol.anchoredPosition.y);
		}
		points.Sort ();
		points.Reverse ();
		return points;
	}

	/// <summary>
	/// yTop is where a view sits just outside the mask: a mask height of 300 and a symbol height of
	/// 100 give yTop 200 and yBot -200. maskWidth is not used.
	/// </summary>
	public void InitData(string gamecode, float maskWidth, float maskHeight) {
		this.gamecode = gamecode;

		yTop = (maskHeight * 0.5f) + (SMSymbol.GetHeightDef(gamecode) * 0.5f);
		yBot = -yTop;
	}

	protected virtual void Awake() {
		if (m_FrameColumn) {
			m_FrameColumn.SetFrames (Util.LoadSpriteFrames ("sheet_slot_column"));
			m_FrameColumn.AddCompleteListener (delegate {
				m_FrameColumn.Stop(false);
			});
			m_FrameColumn.Stop (false);
		}
	}

	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		
	}
}

public class SMColumnResult {
	public int indexResult;
	public int indexBefore;
	public int indexAfter;
	public bool finding;
	public bool founded;
}

/// <summary>
/// Speeds are in anchored-position units per second; decel is added each second, so a negative
/// value slows the column.
/// </summary>
public class SMColumnSpeed {
	public float speed;
	public float decel;
	public float beginCheck;
	public float threshold;

	public SMColumnSpeed() {
		
	}
	public SMColumnSpeed(float speed, float decel, float beginCheck, float threshold) {
		this.speed = speed;
		this.decel = decel;
		this.beginCheck = beginCheck;
		this.threshold = threshold;
	}
}
