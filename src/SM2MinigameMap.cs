/*
 * Map panel that slides in to show which gates are open, stays for three seconds, then slides out.
 * Awake collects the gates from m_GroupGate's children, and DoOpenGate sets each gate and starts
 * the slide. The callback set by SetCallback runs when the slide-out begins.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class SM2MinigameMap : MonoBehaviour
{
    [SerializeField] private RectTransform m_Rect;
    [SerializeField] Transform m_GroupGate;

    ICallback.CallFunc callback;
    List<SM2MinigameGate> lstGate = new List<SM2MinigameGate>();

    public void SetCallback(ICallback.CallFunc func)
    {
        callback = func;
    }

    public void DoOpenGate(List<int> lstLevelOpen, List<long> lstLevelXX = null)
    {
        gameObject.SetActive(true);

        int size = lstGate.Count;
        int len2 = lstLevelXX != null ? lstLevelXX.Count : 0;

        for (int i = 0; i < size; i++)
        {
            SM2MinigameGate gate = lstGate[i];

            // Gates are opened by level, but lstLevelXX is read by position: entry i goes to the
            // i-th child gate, and gates past the end of the list keep their old label.
            bool open = lstLevelOpen.Contains(gate.level);
            gate.SetActiveGate(open);

            if (i < len2)
            {
                long x = lstLevelXX[i];
                // A value of zero or less gives an empty label.
                gate.SetLabelX(x > 0 ? Util.FormatKoinK(x) : "");
            }
        }

        TweenOpen();
    }

    private void TweenOpen()
    {
        // Starts one panel height up and slides to 0 over 0.5 seconds.
        m_Rect.anchoredPosition = new Vector2(0, m_Rect.sizeDelta.y);
        m_Rect.DOAnchorPosY(0, 0.5f).OnComplete(delegate
        {
            StartCoroutine(Util.Delay(delegate 
            {
                TweenClose();

            }, 3));
        });
    }

    private void TweenClose()
    {
        m_Rect.DOAnchorPosY(m_Rect.sizeDelta.y, 0.5f).OnComplete(delegate
        {
            gameObject.SetActive(false);
        });

        // Runs as soon as the close tween starts, not when it finishes.
        if (callback != null)
            callback();
    }

    private void Awake()
    {
        lstGate.Clear();
        foreach (Transform item in m_GroupGate)
        {
            SM2MinigameGate gate = item.GetComponent<SM2MinigameGate>();
            lstGate.Add(gate);
        }
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
