using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UIEngine.UIPool
{
    /// <summary>
    /// The list under VerticalPoolGroup and GridPoolGroup: one cell, made from m_CellPrefab under
    /// the content, per item of the adapter, filled by the cell-data callback. Cells are kept for the
    /// next adapter; spare ones are hidden.
    /// </summary>
    public abstract class PoolGroup : MonoBehaviour
    {
        #region Fields / Properties
        [SerializeField]
        protected GameObject m_CellPrefab;

        protected IList adapter = new List<object>();
        protected List<GameObject> lstCell = new List<GameObject>();
        private ICallback.CallFunc3<GameObject, object> cellDataCallback;

        protected abstract RectTransform content { get; }
        #endregion

        #region Methods
        public void SetCellDataCallback<T>(ICallback.CallFunc3<GameObject, T> func)
        {
            cellDataCallback = (go, item) => func(go, (T)item);
        }

        public T GetCellDataAt<T>(int index)
        {
            return (T)adapter[index];
        }

        /// <summary>
        /// The cells are destroyed; the next adapter makes new ones.
        /// </summary>
        public void ClearAdapter()
        {
            adapter = new List<object>();
            foreach (GameObject cell in lstCell)
            {
                Destroy(cell);
            }
            lstCell.Clear();
        }

        protected void SetCells(IList data)
        {
            adapter = data;
            for (int i = 0; i < data.Count; i++)
            {
                if (i == lstCell.Count)
                {
                    GameObject cell = (GameObject)Instantiate(m_CellPrefab);
                    cell.transform.SetParent(content);
                    lstCell.Add(cell);
                }
                lstCell[i].SetActive(true);
                if (cellDataCallback != null)
                {
                    cellDataCallback(lstCell[i], data[i]);
                }
            }
            for (int i = data.Count; i < lstCell.Count; i++)
            {
                lstCell[i].SetActive(false);
            }
        }
        #endregion
    }
}
