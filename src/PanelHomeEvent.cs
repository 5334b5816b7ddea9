/*
 * Shows the home panel with two tabbed sections: a sliding carousel of events and a pooled list of
 * top jackpots. SetEvent and SetTopJackpot each fill their section, set a flag, and return how
 * many sections have data. CheckAvtive shows the panel when at least one section has data and
 * shows the tabs when both do. The events tab is selected whenever both sections have data,
 * whichever call comes first. Update advances the carousel on a timer and wraps back to the first
 * event. A finished slide or a user bounce-back goes through SetIndex, which moves the indicator
 * dot and restarts the timer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UIEngine.UIPool;
using UIEngine.Extensions;

public class PanelHomeEvent : MonoBehaviour
{
    [SerializeField] private GameObject m_GoTop;
    [SerializeField] private GameObject m_GoEvent;
    [SerializeField] private GameObject m_GoTabs;
    [SerializeField] private Transform m_GroupEvent;
    [SerializeField] private IndicatorView m_IndicatorView;
    [SerializeField] private ScrollHelper m_ScrollHelper;
    [SerializeField] private VerticalPoolGroup m_Pool;    
    [SerializeField] private ButtonOnOff m_TabTop;
    [SerializeField] private ButtonOnOff m_TabEvent;

    float timeSlide;
    float timeRun;
    int lastIndex = 0;

    string lastTabId = "";

    /// <summary>
    /// Turns both tabs off and hides both sections, then turns on only the one whose id matches.
    /// Any other id leaves both hidden. Repeated clicks on the current tab are ignored.
    /// </summary>
    void DoTabClick(string id)
    {
        if (lastTabId.Equals(id))
        {
            return;
        }
        lastTabId = id;

        m_TabTop.TurnOff();
        m_TabEvent.TurnOff();

        m_GoTop.SetActive(false);
        m_GoEvent.SetActive(false);

        if (id.Equals(m_TabTop.id))
        {
            m_TabTop.TurnOn();
            m_GoTop.SetActive(true);
            return;
        }
        else if (id.Equals(m_TabEvent.id))
        {
            m_TabEvent.TurnOn();
            m_GoEvent.SetActive(true);
            return;
        }
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    /// <summary>
    /// Counts the lists that brought data. Above zero shows the panel, and above one shows the tabs.
    /// </summary>
    int countPanel { get { return (hasEvent ? 1 : 0) + (hasTop ? 1 : 0); } }
    bool hasEvent, hasTop;

    public int SetEvent(List<HomeEventData> adapter)
    {
        int count = adapter == null ? 0 : adapter.Count;
        if (count <= 0)
        {
            m_GoEvent.SetActive(false);
            CheckAvtive();
            return countPanel;
        }

        hasEvent = true;
        CheckAvtive();

        DoTabClick(m_TabEvent.id);

        // The carousel restarts at the first event, and the indicator shows it focused.
        lastIndex = 0;
        m_IndicatorView.AddItem(count, lastIndex);
        // A single event gets no dots.
        m_IndicatorView.SetActive(count > 1);

        // Cells are reused by position, and any left over from a longer earlier list stay hidden.
        foreach (Transform child in m_GroupEvent)
        {
            child.gameObject.SetActive(false);
        }

        int currentChild = m_GroupEvent.childCount;
        for (int i = 0; i < count; i++)
        {
            HomeEventData data = adapter[i];
            if (i < currentChild)
            {
                Component child = m_GroupEvent.GetChild(i);
                child.gameObject.SetActive(true);
                CellHomeEvent cell = child.GetComponent<CellHomeEvent>();
                cell.SetData(data);
            }
            else
            {
                CellHomeEvent cell = CellHomeEvent.Load(m_GroupEvent).GetComponent<CellHomeEvent>();
                cell.SetData(data);
            }
        }

        // This runs after the cells are set, so the scroll helper sees the current children.
        m_ScrollHelper.CalculateChildPosition();

        // An auto-slide every 10 seconds runs only with more than one event, and 0 turns off the
        // timer in Update.
        timeSlide = count > 1 ? 10f : 0f;
        timeRun = timeSlide;

        return countPanel;
    }

    public int SetTopJackpot(List<HomeTopJackpotData> adapter)
    {
        int count = adapter == null ? 0 : adapter.Count;
        if (count <= 0)
        {
            m_GoTop.SetActive(false);
            CheckAvtive();
            return countPanel;
        }

        hasTop = true;
        CheckAvtive();

        // If events arrived first, countPanel is 2 and the events tab stays selected. Otherwise
        // the jackpot tab is shown alone.
        if (countPanel > 1)
        {
            DoTabClick(m_TabEvent.id);
        }
        else
        {
            DoTabClick(m_TabTop.id);
        }

        m_Pool.SetAdapter(adapter);
        return countPanel;
    }

    void SetIndex(int index)
    {
        lastIndex = index;
        m_IndicatorView.Focus(lastIndex);

        // Restarting the timer gives a manual swipe a full interval before the next auto-slide.
        timeRun = timeSlide;
    }

    void CheckAvtive()
    {
        SetActive(countPanel > 0);

        m_GoTabs.SetActive(countPanel > 1);
    }

    /// <summary>
    /// The pool, scroll and tab callbacks are wired here, before any data call.
    /// </summary>
    void Awake()
    {
        m_Pool.SetCellDataCallback<HomeTopJackpotData>((go, data) =>
        {
            go.GetComponent<CellHomeTopJackpot>().SetData(data);
        });

        m_ScrollHelper.SetBounceBackCallback((index) =>
        {
            SetIndex(index);
        });
        
        m_TabTop.SetOnClickCallback((id) =>
        {
            DoTabClick(id);
        });

        m_TabEvent.SetOnClickCallback((id) =>
        {
            DoTabClick(id);
        });
    }

    void Start()
    {

    }

    void Update()
    {
        if (timeSlide > 0)
        {
            timeRun -= Time.deltaTime;
            if (timeRun <= 0)
            {
                timeRun = timeSlide;

                // This bumps lastIndex before the slide. For example, lastIndex 2 with 3 children
                // gives index 3, which wraps to 0.
                int index = ++lastIndex;
                if (index < 0 || index > m_ScrollHelper.numChild - 1)
                {
                    index = 0;
                }

                m_ScrollHelper.ScrollToChildX(index, 0.3f, () =>
                {
                    SetIndex(index);
                });
            }
        }
    }
}
