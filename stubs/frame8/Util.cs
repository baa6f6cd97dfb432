// Stand-in for the helpers of the ScrollRectItemsAdapter list view library that src/ uses: the params with an item
// prefab and a data list, and the GetComponentAtPath extension; plus the library's namespaces that src/ imports.
using System.Collections.Generic;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using UnityEngine;

namespace frame8.ScrollRectItemsAdapter.Util
{
    [System.Serializable]
    public class BaseParamsWithPrefabAndData<TData> : BaseParams
    {
        public RectTransform itemPrefab;
        public List<TData> Data = new List<TData>();
    }
}

namespace frame8.Logic.Misc.Other.Extensions
{
    public static class TransformPathExtensions
    {
        /// <summary>The component on the child at path ("" is the transform itself), or null.</summary>
        public static void GetComponentAtPath<T>(this Transform transform, string path, out T component) where T : Component
        {
            var t = string.IsNullOrEmpty(path) ? transform : transform.Find(path);
            component = t == null ? null : t.GetComponent<T>();
        }
    }
}

// Namespaces that src/ imports and uses nothing from; a namespace reaches another assembly only with a type in it.
namespace frame8.Logic.Misc.Visual.UI.MyListView { internal static class Placeholder { } }
namespace frame8.Logic.Misc.Visual.UI.MyScrollRect { internal static class Placeholder { } }
namespace frame8.Logic.Misc.Visual.UI.MyScrollView { internal static class Placeholder { } }
namespace frame8.Logic.Misc.Visual.UI.MyUIScrollbar { internal static class Placeholder { } }
namespace frame8.Logic.Misc.Visual.UI.MyUI.Examples { internal static class Placeholder { } }
namespace frame8.Logic.Misc.Visual.UI.MonoBehaviours { internal static class Placeholder { } }
namespace frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter.Common.ItemSizeChangeObserving { internal static class Placeholder { } }
namespace frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter.Common.DragHandling { internal static class Placeholder { } }
namespace frame8.ScrollRectItemsAdapter.FlowingExample { internal static class Placeholder { } }

/// <summary>src/ writes ScrollRectItemsAdapter.SRIA and ScrollRectItemsAdapter.BaseItemViewsHolder with only the parent
/// namespace imported, which does not bring in the nested namespace; these names resolve that.</summary>
public static class ScrollRectItemsAdapter
{
    public abstract class SRIA<TParams, TItemViewsHolder> : frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter.SRIA<TParams, TItemViewsHolder>
        where TParams : BaseParams where TItemViewsHolder : frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter.BaseItemViewsHolder { }

    public class BaseItemViewsHolder : frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter.BaseItemViewsHolder { }
}
