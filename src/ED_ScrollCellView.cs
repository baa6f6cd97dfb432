/*
 * Data and view base classes for a scrolling list whose cells measure their own height. SetData
 * binds a view to its data item. Update then waits for the rect to report a nonzero height, stores
 * it in CellHeight and raises OnSizeCalculated. Remove unbinds the item by clearing its visibility
 * and view reference.
 */
using System;
using UnityEngine;

public class ED_ScrollCellDataItem
{
    public int DataIndex;
    public float ScrollStartPosition;
    public float ScrollEndPosition;
    public float CellHeight;
    
    [Newtonsoft.Json.JsonIgnore]
    public ED_ScrollCellView Prefab;

    [Newtonsoft.Json.JsonIgnore]
    public ED_ScrollCellView InstancePrefab;

    /// <summary>
    /// Must be set before Update will record a height for this item.
    /// </summary>
    public bool hasCalculatedHeight = false;

    public bool isVisible = false;

    public virtual void RefreshProfilePic() { }
}

public class ED_ScrollCellView : MonoBehaviour
{
    public delegate void SizeCalculated(ED_ScrollCellView row, float height, int id);

    public event SizeCalculated OnSizeCalculated;

    public virtual void RefreshCellView() { }

    private RectTransform rect;

    [NonSerialized]
    public int dataIndex;

    [NonSerialized]
    public bool active;

    protected ED_ScrollCellDataItem _data;

    #region MonoBehaviour
    public virtual void Awake()
    {
        rect = GetComponent<RectTransform>();
    }
    public virtual void Update()
    {
        float h = rect.rect.height;

        // A CellHeight of 0 means the item is not yet measured. For example, a cell that lays out
        // to 120 stores 120 here, and later frames skip this block while CellHeight stays nonzero.
        if (_data != null && h != 0 && _data.CellHeight == 0 && _data.hasCalculatedHeight)
        {            
            _data.CellHeight = h;
            _data.Prefab = this;            
            OnSizeCalculated(this, h, dataIndex);
        }
    }
    #endregion

    /// <summary>
    /// Requires SetData first, since it writes into the bound item.
    /// </summary>
    public void SetScrollPositions(float start, float end)
    {
        _data.ScrollStartPosition = start;
        _data.ScrollEndPosition = end;
    }

    public virtual void SetData(ED_ScrollCellDataItem data)
    {        
        dataIndex = data.DataIndex;
        _data = data;
        _data.isVisible = true;        
    }

    public void SetHeight()
    {
        if (_data.CellHeight == 0)
        {
            Debug.Log("NO HEIGHT SET");
        }
    }

    public void Remove()
    {
        if (_data != null)
        {
            _data.isVisible = false;
            _data.Prefab = null;            
        }
    }
}
