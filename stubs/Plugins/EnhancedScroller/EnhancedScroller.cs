// Stand-in for EnhancedScroller (EnhancedUI.EnhancedScroller): on ReloadData the scroller asks its Delegate for the
// number of cells, their sizes and their views, and builds them all, in data order, under its container (no
// virtualization: every cell stays active); GetCellView instantiates a cell view from a prefab or reuses a recycled
// one of the same cellIdentifier. Nothing is drawn, so a jump only moves the scroll position (over the tween time).
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public delegate void CellViewSnappedDelegate(EnhancedScroller scroller, int cellIndex, int dataIndex, EnhancedScrollerCellView cellView);

    public class EnhancedScrollerCellView : MonoBehaviour
    {
        public string cellIdentifier = "";
        [NonSerialized] public int cellIndex, dataIndex;
        [NonSerialized] public bool active;
        public virtual void RefreshCellView() { }
    }

    public class EnhancedScroller : MonoBehaviour
    {
        public enum TweenType { immediate, linear }

        public IEnhancedScrollerDelegate Delegate { get; set; }
        public CellViewSnappedDelegate scrollerSnapped; // raised when a drag ends snapped on a cell; no drag happens here
        readonly List<EnhancedScrollerCellView> m_Active = new List<EnhancedScrollerCellView>(), m_Recycled = new List<EnhancedScrollerCellView>();
        readonly List<float> m_CellStart = new List<float>();
        Transform m_Container;
        float m_ScrollPosition;
        Tween m_Jump;

        Transform Container
        {
            get
            {
                if (m_Container) return m_Container;
                var go = new GameObject("Container", typeof(RectTransform));
                go.transform.SetParent(transform, false);
                return m_Container = go.transform;
            }
        }

        public void ReloadData()
        {
            foreach (var c in m_Active) if (c) { c.active = false; c.gameObject.SetActive(false); m_Recycled.Add(c); }
            m_Active.Clear();
            m_CellStart.Clear();
            if (Delegate == null) return;
            int n = Delegate.GetNumberOfCells(this);
            float start = 0f;
            for (int i = 0; i < n; i++)
            {
                m_CellStart.Add(start);
                start += Delegate.GetCellViewSize(this, i);
                var cell = Delegate.GetCellView(this, i, i);
                if (!cell) continue;
                cell.cellIndex = cell.dataIndex = i;
                cell.active = true;
                cell.transform.SetParent(Container, false);
                cell.transform.SetAsLastSibling();
                m_Active.Add(cell);
            }
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            var cell = m_Recycled.Find(c => c && c.cellIdentifier == cellPrefab.cellIdentifier);
            if (cell == null) return Instantiate(cellPrefab, Container);
            m_Recycled.Remove(cell);
            cell.gameObject.SetActive(true);
            return cell;
        }

        public void RefreshActiveCellViews() { foreach (var c in m_Active.ToArray()) if (c) c.RefreshCellView(); }

        // The game's own additions: the active cell view that shows this data index (null if none), and a refresh of
        // the active cell views' list after a jump (dead views dropped, the rest refreshed).
        public EnhancedScrollerCellView GetCellViewAtIndex(int index) => m_Active.Find(c => c && c.dataIndex == index);
        public void RefreshListActiveCellView() { m_Active.RemoveAll(c => !c); RefreshActiveCellViews(); }

        // Puts the cell's start at the scroller's start (the game always passes offsets 0, 0 and spacing on), at once or
        // linearly over tweenTime, then calls jumpComplete.
        public void JumpToDataIndex(int dataIndex, float scrollerOffset, float cellOffset, bool useSpacing, TweenType tweenType, float tweenTime, Action jumpComplete)
        {
            float target = m_CellStart.Count == 0 ? 0f : m_CellStart[Mathf.Clamp(dataIndex, 0, m_CellStart.Count - 1)];
            m_Jump.Kill();
            if (tweenType == TweenType.immediate || tweenTime <= 0f) { m_ScrollPosition = target; jumpComplete?.Invoke(); return; }
            m_Jump = DOTween.To(() => m_ScrollPosition, v => m_ScrollPosition = v, target, tweenTime).SetEase(Ease.Linear)
                .OnComplete(() => jumpComplete?.Invoke());
            m_Jump.target = this; // dies with the scroller
        }
    }
}
