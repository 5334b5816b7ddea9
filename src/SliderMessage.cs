/*
 * Scrolls queued text messages right to left across a masked strip, one at a time. AddPriorityMsg
 * appends to a static list shared by every instance and makes sure a tagged instance exists and is
 * active. Play walks the list with idxPriority, and each finished scroll calls Play again for the
 * next message. Past the end the list is cleared and the end tween plays. The object destroys
 * itself while the player is logged out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SliderMessage : MonoBehaviour {

    [SerializeField]
    private RectTransform m_RectMask;
    [SerializeField]
    private RectTransform m_RectContent;
    [SerializeField]
    private Text m_TxtContent;
    [SerializeField]
    private TweenAnchoredPosition m_TweenStart;
    [SerializeField]
    private TweenAnchoredPosition m_TweenEnd;

    /// <summary>
    /// Static, so queued messages outlive a destroyed instance and a new instance starts from them.
    /// </summary>
    private static List<string> lstPriorityMessage = new List<string>();
    private int idxPriority = 0;

    public delegate void Callback();

    #region FUNCTION
    /// <summary>
    /// While messages are still queued, the start tween is replayed instead of destroying the
    /// object.
    /// </summary>
    public void DoDestroy()
    {
        if (lstPriorityMessage.Count <= 0)
        {
            Destroy(gameObject);
        }
        else
        {
            m_TweenStart.Play();
        }
    }

    public void Play()
    {
        int count = lstPriorityMessage.Count;
        if (count > 0)
        {
            // Once every message has been shown, the list is cleared and the index reset, and the
            // recursive call then sees an empty list and plays the end tween. Messages added in
            // the meantime are picked up, because the count is reread on every call.
            if (idxPriority >= count)
            {
                idxPriority = 0;
                lstPriorityMessage.Clear();
                Play();
            }
            else
            {
                string msg = lstPriorityMessage[idxPriority];
                SetText(msg, delegate () {
                    idxPriority++;
                    Play();
                });
            }
        }
        else
        {
            m_TweenEnd.Play();
        }
    }

    /// <summary>
    /// An empty message skips straight to the callback. Speed is a tenth of the mask width per
    /// second, or 72 if that is zero or less, so the scroll to -(mask + content) takes 10 s plus
    /// the content's share. Example: mask 720 and content 480 give speed 72, target -1200 and a
    /// duration of about 16.7 s.
    /// </summary>
    void SetText(string msg, Callback onTweenCompleteCallback = null)
    {
        if (string.IsNullOrEmpty(msg))
        {
            if (onTweenCompleteCallback != null)
                onTweenCompleteCallback.Invoke();
            return;
        }

        m_TxtContent.text = msg;

        float contentWidth = m_TxtContent.preferredWidth;
        float maskWidth = m_RectMask.rect.width;
        float velocity = maskWidth/10;
        if (velocity <= 0)
            velocity = 72;

        float xFrom = 0;
        float yFrom = m_RectContent.anchoredPosition.y;
        float xTo = xFrom - maskWidth - contentWidth;
        float duration = Mathf.Abs(xTo - xFrom) / velocity;
        m_RectContent.anchoredPosition = new Vector2(xFrom, yFrom);
        m_RectContent
            .DOAnchorPosX(xTo, duration)
            .OnComplete(delegate() {
                    // The position is restored before the callback so the next message starts from
                    // the same point.
                    m_RectContent.anchoredPosition = new Vector2(xFrom, yFrom);
                    if (onTweenCompleteCallback != null)
                        onTweenCompleteCallback.Invoke();
                })
            .SetEase(Ease.Linear);
    }

    #endregion
    #region HANDLE INPUT

    void Awake()
    {
        DontDestroyOnLoad(transform.root.gameObject);
    }

    void Start()
    {
    }

    void Update()
    {
        // Logging out clears pending messages and removes the strip.
        if (GamePrefs.isLoggedIn == false)
        {
            lstPriorityMessage.Clear();
            Destroy(gameObject);
        }
    }

    #endregion

    public static void AddPriorityMsg(string msg)
    {
        lstPriorityMessage.Add(msg);
        Show();
    }

    private static void Show()
    {
        // No strip is created while logged out; the message stays queued.
        if (GamePrefs.isLoggedIn == false)
            return;

        string TAG_SliderMessage = "SliderMessage";

        GameObject go = GameObject.FindGameObjectWithTag(TAG_SliderMessage);
        if (go == null)
        {
            go = Instantiate(Resources.Load("Systems/SliderMessage/SliderMessagePrefab")) as GameObject;
            go.name = TAG_SliderMessage;
        }
        go.SetActive(true);
    }
}
