using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UIEngine.UIPool
{
    /// <summary>
    /// A vertical list of cells, one per item, the first at the top of the scroll rect's content.
    /// The content scrolls up as its y grows.
    /// </summary>
    public class VerticalPoolGroup : PoolGroup
    {
        #region Fields / Properties
        [SerializeField]
        private ScrollRect m_ScrollRect;

        private ICallback.CallFunc5<Vector2, int> cellSizeCallback;

        public ScrollRect scrollRect { get { return m_ScrollRect; } }
        protected override RectTransform content { get { return m_ScrollRect.content; } }
        #endregion

        #region Methods
        /// <summary>
        /// With a size callback each cell takes the size it gives for its index. resetScroll brings
        /// the content back to the top.
        /// </summary>
        public void SetAdapter<T>(List<T> data, bool resetScroll = true)
        {
            SetCells(data);
            if (cellSizeCallback != null)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    lstCell[i].GetComponent<RectTransform>().sizeDelta = cellSizeCallback(i);
                }
            }
            if (resetScroll)
            {
                content.DOKill();
                content.anchoredPosition = Vector2.zero;
            }
        }

        public void SetCellSizeCallback(ICallback.CallFunc5<Vector2, int> func)
        {
            cellSizeCallback = func;
        }

        /// <summary>
        /// Scrolls up by the heights of the cells above the last one, so the last sits at the top.
        /// </summary>
        public void ScrollToLast(float duration)
        {
            float y = 0;
            for (int i = 0; i < adapter.Count - 1; i++)
            {
                y += lstCell[i].GetComponent<RectTransform>().sizeDelta.y;
            }
            content.DOKill();
            content.DOAnchorPosY(y, duration);
        }
        #endregion
    }
}
