using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace UIEngine.Extensions
{
    /// <summary>
    /// Pages a scroll content by its active children: scrolling to a child moves the content so that
    /// child sits where the content's origin was. Each time the content comes to rest on a child,
    /// the bounce-back callback gets its index.
    /// </summary>
    public class ScrollHelper : MonoBehaviour
    {
        #region Fields / Properties
        [SerializeField]
        private RectTransform m_Content;

        private List<Vector2> lstChildPosition = new List<Vector2>();
        private ICallback.CallFunc2<int> onBounceBackCallback;

        public int numChild { get { return lstChildPosition.Count; } }
        #endregion

        #region Methods
        /// <summary>
        /// Measures the active children again; call it after they change.
        /// </summary>
        public void CalculateChildPosition()
        {
            lstChildPosition.Clear();
            foreach (Transform child in m_Content)
            {
                if (child.gameObject.activeSelf)
                {
                    lstChildPosition.Add(Vector2.zero - ((RectTransform)child).anchoredPosition);
                }
            }
        }

        public void DoReset()
        {
            CalculateChildPosition();
            ScrollToChild(0);
        }

        /// <summary>
        /// Jumps to the child, the index kept within the children. Returns the index reached.
        /// </summary>
        public int ScrollToChild(int index)
        {
            m_Content.DOKill();
            index = Mathf.Max(0, Mathf.Min(index, numChild - 1));
            if (numChild > 0)
            {
                m_Content.anchoredPosition = lstChildPosition[index];
            }
            BounceBack(index);
            return index;
        }

        /// <summary>
        /// Slides along x to the child over duration, then calls complete.
        /// </summary>
        public void ScrollToChildX(int index, float duration, ICallback.CallFunc complete)
        {
            m_Content.DOKill();
            index = Mathf.Max(0, Mathf.Min(index, numChild - 1));
            float x = numChild > 0 ? lstChildPosition[index].x : 0;
            m_Content.DOAnchorPosX(x, duration).OnComplete(() =>
            {
                BounceBack(index);
                if (complete != null)
                {
                    complete();
                }
            });
        }

        public void SetBounceBackCallback(ICallback.CallFunc2<int> func)
        {
            onBounceBackCallback = func;
        }

        private void BounceBack(int index)
        {
            if (onBounceBackCallback != null)
            {
                onBounceBackCallback(index);
            }
        }
        #endregion

        #region Unity's
        void Awake()
        {
            CalculateChildPosition();
        }
        #endregion
    }
}
