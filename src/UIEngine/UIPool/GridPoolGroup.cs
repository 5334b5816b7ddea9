using System.Collections.Generic;
using UnityEngine;

namespace UIEngine.UIPool
{
    /// <summary>
    /// A grid of cells, one per item; the grid's layout places them.
    /// </summary>
    public class GridPoolGroup : PoolGroup
    {
        #region Fields / Properties
        [SerializeField]
        private RectTransform m_Content;

        protected override RectTransform content { get { return m_Content; } }
        #endregion

        #region Methods
        public void SetAdapter<T>(List<T> data)
        {
            SetCells(data);
        }
        #endregion
    }
}
