/*
 * Draws a row of page dots inside a parent rect and highlights one of them. AddItem rebuilds the
 * dot list for a given count. It reuses existing children before loading new dots, shrinks the
 * dots so the row fits the parent width, and then focuses the requested dot. Focus blurs the dot
 * stored in lastIndex and highlights the new one, so the two methods share that index and the dot
 * list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IndicatorView : MonoBehaviour
{
    [SerializeField] private HorizontalLayoutGroup m_HLGroup;
    [SerializeField] private RectTransform m_IndicatorParent;

    List<Transform> lstIndicatorDot = new List<Transform>();
    /// <summary>
    /// Holds -1 when no dot is focused.
    /// </summary>
    int lastIndex = -1;

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void AddItem(int count, int indexFocus = 0, float radiusMax = 0f)
    {
        lstIndicatorDot.Clear();

        // The list is already cleared, so a later Focus call finds no dots and returns.
        if (count <= 0)
        {
            SetActive(false);
            return;
        }

        Rect rect = m_IndicatorParent.rect;
        float spacing = m_HLGroup.spacing;
        if (radiusMax <= 0)
        {
            // By default a dot is as tall as the parent.
            radiusMax = rect.height * 0.5f;
        }

        SetActive(true);

        foreach (Transform child in m_IndicatorParent)
        {
            child.gameObject.SetActive(false);
        }
        // Clearing the index keeps Focus(indexFocus) from being skipped when it equals the index
        // focused before the rebuild.
        lastIndex = -1;

        float totalWidth = rect.width;
        float radius = radiusMax;
        // With width 100, spacing 10, count 5 and radiusMax 12, the row needs 160, so the radius
        // becomes (100 - 40) / 10 = 6.
        if ((count * 2) * radius + (count - 1) * spacing > totalWidth)
        {
            radius = (totalWidth - (count - 1) * spacing) / (2 * count);
            if (radius > radiusMax)
            {
                radius = radiusMax;
            }
        }
        Vector2 sizeDelta = new Vector2(radius * 2, radius * 2);

        int childCount = m_IndicatorParent.childCount;
        for (int i = 0; i < count; i++)
        {
            if (i < childCount)
            {
                Transform child = m_IndicatorParent.GetChild(i);
                child.gameObject.SetActive(true);
                child.GetComponent<IndicatorDot>().sizeDelta = sizeDelta;
                child.GetComponent<IndicatorDot>().Blur();
                lstIndicatorDot.Add(child);
            }
            else
            {
                // Dots beyond the existing children are loaded under the parent already sized.
                Transform indicator = IndicatorDot.Load(m_IndicatorParent, sizeDelta);
                lstIndicatorDot.Add(indicator);
            }
        }

        Focus(indexFocus);
    }

    public void Focus(int index)
    {
        int count = lstIndicatorDot.Count;
        // Out-of-range indexes and repeats of the current index do nothing.
        if (index < 0 || index > count - 1 || index == lastIndex)
        {
            return;
        }

        if (lastIndex >= 0 && lastIndex < count)
        {
            lstIndicatorDot[lastIndex].GetComponent<IndicatorDot>().Blur();
        }

        lstIndicatorDot[index].GetComponent<IndicatorDot>().Focus();
        lastIndex = index;
    }

    void Start()
    {

    }

    void Update()
    {

    }
}
