// Stand-in for the ScrollRectItemsAdapter (SRIA) list view library: the adapter makes a views holder for every item, in
// order, under its ScrollRect's content (no virtualisation, no recycling while scrolling). _VisibleItems holds the
// holders whose items the viewport shows at the current scroll position; when items are added the scroll stays where
// it was (at the top at first), so callers that page "near the end" ask for the next page once the ScrollRect on the
// adapter's object is moved down to the last items (verticalNormalizedPosition 0 is the bottom).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter
{
    public enum ItemCountChangeMode { RESET, INSERT }

    [System.Serializable]
    public class BaseParams
    {
        public float DefaultItemSize = 100f;
    }

    /// <summary>The size of every item along the scroll axis; the adapter reads it to place the viewport.</summary>
    public class ItemsDescriptor
    {
        internal readonly List<float> sizes = new List<float>();
        public float this[int itemIndex] { get => sizes[itemIndex]; set => sizes[itemIndex] = value; }
        public void BeginChangingItemsSizes(int indexOfFirstItemThatWillChangeSize) { }
        public void EndChangingItemsSizes() { }
    }

    public class BaseItemViewsHolder
    {
        public RectTransform root;
        public int ItemIndex { get; set; }

        /// <summary>Makes the item's object from the prefab and collects its views.</summary>
        public void Init(RectTransform rootPrefab, int itemIndex, bool isPreActivated = true, bool makeNewPrefabInstanceActiveByDefault = true)
        {
            root = (RectTransform)Object.Instantiate(rootPrefab.gameObject).transform;
            if (makeNewPrefabInstanceActiveByDefault) root.gameObject.SetActive(true);
            ItemIndex = itemIndex;
            CollectViews();
        }

        public virtual void CollectViews() { }
    }

    public abstract class SRIA<TParams, TItemViewsHolder> : MonoBehaviour
        where TParams : BaseParams where TItemViewsHolder : BaseItemViewsHolder
    {
        [SerializeField] protected TParams _Params;
        protected List<TItemViewsHolder> _VisibleItems = new List<TItemViewsHolder>();
        protected int _VisibleItemsCount;

        readonly List<TItemViewsHolder> holders = new List<TItemViewsHolder>();
        readonly ItemsDescriptor sizes = new ItemsDescriptor();
        ScrollRect scrollRect;
        float offset; // from the content's top edge to the viewport's top edge
        bool writing;

        protected virtual void Start() => ResetItems(holders.Count); // keeps items a screen inserted before this Start
        protected virtual void Update() => ComputeVisibility();

        protected abstract TItemViewsHolder CreateViewsHolder(int itemIndex);
        protected abstract void UpdateViewsHolder(TItemViewsHolder newOrRecycled);
        protected virtual bool IsRecyclable(TItemViewsHolder potentiallyRecyclable, int indexOfItemThatWillBecomeVisible, float sizeOfItemThatWillBecomeVisible) => true;
        protected virtual void CollectItemsSizes(ItemCountChangeMode changeMode, int count, int indexIfInsertingOrRemoving, ItemsDescriptor itemsDesc) { }

        /// <summary>Shows itemsCount items from the top; holders the IsRecyclable check accepts are reused.</summary>
        public void ResetItems(int itemsCount, bool contentPanelEndEdgeStationary = false, bool keepVelocity = false, bool refresh = false)
        {
            var old = new List<TItemViewsHolder>(holders);
            holders.Clear();
            sizes.sizes.Clear();
            sizes.sizes.AddRange(Enumerable.Repeat(_Params.DefaultItemSize, itemsCount));
            CollectItemsSizes(ItemCountChangeMode.RESET, itemsCount, 0, sizes);
            for (int i = 0; i < itemsCount; i++)
            {
                var vh = old.FirstOrDefault(h => IsRecyclable(h, i, sizes[i]));
                if (vh != null) old.Remove(vh); else vh = CreateViewsHolder(i);
                holders.Add(vh);
                Bind(vh, i);
            }
            foreach (var vh in old) Destroy(vh.root.gameObject);
            offset = 0;
            ComputeVisibility();
        }

        /// <summary>Adds itemsCount items at index; the scroll keeps its distance from the top.</summary>
        public void InsertItems(int index, int itemsCount, bool contentPanelEndEdgeStationary = false, bool normalizePosition = false)
        {
            sizes.sizes.InsertRange(index, Enumerable.Repeat(_Params.DefaultItemSize, itemsCount));
            CollectItemsSizes(ItemCountChangeMode.INSERT, itemsCount, index, sizes);
            for (int i = index; i < index + itemsCount; i++) holders.Insert(i, CreateViewsHolder(i));
            for (int i = index; i < holders.Count; i++) Bind(holders[i], i);
            ComputeVisibility();
        }

        /// <summary>1 is the top, 0 the bottom, as the ScrollRect's verticalNormalizedPosition.</summary>
        public double GetVirtualAbstractNormalizedScrollPosition() => MaxOffset <= 0 ? 1 : 1 - offset / MaxOffset;

        public void SetVirtualAbstractNormalizedScrollPosition(double pos, bool computeVisibilityNow = false)
        {
            offset = (1 - Mathf.Clamp01((float)pos)) * MaxOffset;
            ComputeVisibility();
        }

        void Bind(TItemViewsHolder vh, int index)
        {
            vh.ItemIndex = index;
            vh.root.SetParent(Content, false);
            vh.root.SetAsLastSibling();
            UpdateViewsHolder(vh);
        }

        ScrollRect Scroll
        {
            get
            {
                if (scrollRect == null && (scrollRect = GetComponent<ScrollRect>()) != null)
                    scrollRect.onValueChanged.AddListener(p => { if (!writing) SetVirtualAbstractNormalizedScrollPosition(p.y); });
                return scrollRect;
            }
        }
        RectTransform Content => Scroll != null && Scroll.content != null ? Scroll.content : (RectTransform)transform;
        float ViewportSize => (Scroll != null && Scroll.viewport != null ? Scroll.viewport : (RectTransform)transform).rect.height;
        float MaxOffset => Mathf.Max(0, sizes.sizes.Sum() - ViewportSize);

        /// <summary>Writes the scroll position back to the ScrollRect and collects the holders the viewport shows.</summary>
        void ComputeVisibility()
        {
            offset = Mathf.Clamp(offset, 0, MaxOffset);
            if (Scroll != null)
            {
                writing = true;
                Scroll.verticalNormalizedPosition = (float)GetVirtualAbstractNormalizedScrollPosition();
                writing = false;
            }
            _VisibleItems.Clear();
            float start = 0, end = offset + ViewportSize;
            for (int i = 0; i < holders.Count && start < end; start += sizes[i++])
                if (start >= offset || start + sizes[i] > offset) _VisibleItems.Add(holders[i]);
            _VisibleItemsCount = _VisibleItems.Count;
        }
    }
}
