/*
 * Pages through guide panels with Prev and Next buttons that wrap around, keeping the current
 * panel index in step with a scroll helper. Awake gathers the SMRulerScript of each pay-group
 * child, and InitData resets the helper and the index. The members are virtual so derived popups
 * can change them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupSMGuide : MonoBehaviour
{
    [SerializeField]
    protected RectTransform m_GroupPay;
    [SerializeField]
    protected UIEngine.Extensions.ScrollHelper m_ScrollHelper;

    protected List<SMRulerScript> lstSMRulerScript = new List<SMRulerScript>();
    protected int indexPanelNow;

    #region BUTTON
    public void DoRecycle()
    {
        gameObject.SetActive(false);
    }

    public void DoClickPrev()
    {
        ScrollTo(indexPanelNow - 1);
    }

    public void DoClickNext()
    {
        ScrollTo(indexPanelNow + 1);
    }

    protected virtual void ScrollTo(int index)
    {
        if (m_ScrollHelper != null)
        {
            // Wraps at both ends. With 4 pages, Prev from 0 asks for -1 and lands on 3, and Next
            // from 3 asks for 4 and lands on 0. The stored index is whatever ScrollToChild
            // returns.
            int numpage = m_ScrollHelper.numChild;
            if (index < 0)
            {
                index = numpage - 1;
            }
            if (index >= numpage)
            {
                index = 0;
            }
            indexPanelNow = m_ScrollHelper.ScrollToChild(index);
        }
    }
    protected virtual void InitData(string gamecode)
    {
        indexPanelNow = 0;
        if (m_ScrollHelper != null)
        {
            m_ScrollHelper.DoReset();
            // Updates the index when the helper settles on a panel by itself, so Prev and Next
            // start from the panel actually shown.
            m_ScrollHelper.SetBounceBackCallback(delegate (int index){
                indexPanelNow = index;
            });
        }
    }
    #endregion

    #region MONOBEHAVIOR
    protected virtual void Awake()
    {
        lstSMRulerScript.Clear();
        foreach (Transform one in m_GroupPay)
        {
            SMRulerScript script = one.GetComponent<SMRulerScript>();
            lstSMRulerScript.Add(script);
        }
    }

    // Use this for initialization
    protected virtual void Start()
    {

    }

    // Update is called once per frame
    protected virtual void Update()
    {

    }

    protected virtual void OnEnable()
    {
        transform.SetAsLastSibling();
    }
    #endregion
}
