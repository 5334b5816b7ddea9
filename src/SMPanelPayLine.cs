/*
 * Collects the pay line overlays under m_GroupPayLine. Clicking a line previews only that line
 * unless the working callback reports busy, and result code shows or hides lines by position with
 * a label.
 */
using System.Collections.Generic;
using UnityEngine;

public class SMPanelPayLine : MonoBehaviour {
	[SerializeField] private Transform m_GroupPayLine;

	protected List<SMPayLine> lstPayLine = new List<SMPayLine>();

	protected ICallback.CallFunc4<bool> checkWorkingCB;
	public void SetCheckWorkingCallback(ICallback.CallFunc4<bool> func) {
		this.checkWorkingCB = func;
	}

	protected void OnPreview(int id) {
		if (checkWorkingCB != null && checkWorkingCB ()) {
			return;
		}

		// Every preview is stopped first, so only the clicked line shows.
		foreach (SMPayLine line in lstPayLine) {
			line.StopPreview ();
			if (line.id == id) {
				line.PlayPreview ();
			}
		}
	}

	public void StopAllLine() {
		foreach (SMPayLine line in lstPayLine) {
			line.StopPreview ();
			line.SetActive (false);
		}
	}

	public void SetLineData(int index, bool active, string label = "") {
		// index is the child order under m_GroupPayLine, not the line id; out-of-range indices are
		// ignored.
		if (index >= 0 && index < lstPayLine.Count) {
			SMPayLine line = lstPayLine [index];
			line.SetActive (active);
			line.SetLabel (label);
		}
	}

	private void Awake() {
		lstPayLine.Clear ();

		foreach (Transform t in m_GroupPayLine) {
			SMPayLine payLine = t.GetComponent<SMPayLine> ();

			payLine.SetOnPreviewCallback ((int id, GameObject go) => {
				OnPreview (id);
			});

			lstPayLine.Add (payLine);
		}
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
