// Stand-in for the EnhancedScroller list view library: ReloadData asks the delegate for the number of cells and a cell
// view for each (no virtualisation); the views go, in order, under the content of the ScrollRect on the scroller's
// object (or under the scroller itself), and that content takes the cells' total height. Views from the previous load
// are reused for the same prefab, the rest destroyed.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public class EnhancedScrollerCellView : MonoBehaviour
    {
        public string cellIdentifier;
        [System.NonSerialized] public int dataIndex, cellIndex;
        [System.NonSerialized] public bool active;
    }

    public class EnhancedScroller : MonoBehaviour
    {
        readonly List<(EnhancedScrollerCellView view, EnhancedScrollerCellView prefab)> shown = new List<(EnhancedScrollerCellView, EnhancedScrollerCellView)>();
        readonly List<(EnhancedScrollerCellView view, EnhancedScrollerCellView prefab)> spare = new List<(EnhancedScrollerCellView, EnhancedScrollerCellView)>();

        public IEnhancedScrollerDelegate Delegate { get; set; }

        ScrollRect Scroll => GetComponent<ScrollRect>();
        RectTransform Container => Scroll != null && Scroll.content != null ? Scroll.content : (RectTransform)transform;

        public void ReloadData()
        {
            spare.AddRange(shown);
            shown.Clear();
            foreach (var (view, _) in spare) { view.active = false; view.gameObject.SetActive(false); }
            int count = Delegate?.GetNumberOfCells(this) ?? 0;
            float size = 0;
            for (int i = 0; i < count; i++)
            {
                size += Delegate.GetCellViewSize(this, i);
                var view = Delegate.GetCellView(this, i, i);
                if (view == null) continue;
                view.dataIndex = view.cellIndex = i;
                view.active = true;
                view.transform.SetParent(Container, false);
                view.transform.SetAsLastSibling();
                view.gameObject.SetActive(true);
            }
            foreach (var (view, _) in spare) if (view != null) Destroy(view.gameObject);
            spare.Clear();
            if (Container != transform) Container.sizeDelta = new Vector2(Container.sizeDelta.x, size);
        }

        /// <summary>A view of prefab: one left from the last load if there is one, otherwise a new copy.</summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            int i = spare.FindIndex(s => s.prefab == cellPrefab && s.view != null);
            var view = i >= 0 ? spare[i].view : Instantiate(cellPrefab, Container);
            if (i >= 0) spare.RemoveAt(i);
            shown.Add((view, cellPrefab));
            return view;
        }
    }
}
