// Stand-in for the FancyScrollView SDK's scroll view base class (no Unity here): keeps the data, the context and the
// scroll position, and lays a pool of cells (instances of cellBase under cellContainer) over the visible range 0..1,
// giving each its data index, content and position. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class FancyScrollView<TData, TContext> : MonoBehaviour where TContext : class
{
    /// <summary>Distance between two neighbouring cells, in the 0..1 visible range.</summary>
    [SerializeField] float cellInterval = 0.2f;
    /// <summary>Where the cell at the current scroll position sits in the visible range.</summary>
    [SerializeField] float cellOffset = 0.5f;
    [SerializeField] bool loop = false;
    [SerializeField] GameObject cellBase = null;
    [SerializeField] Transform cellContainer = null;

    readonly List<FancyScrollViewCell<TData, TContext>> cells = new List<FancyScrollViewCell<TData, TContext>>();

    /// <summary>The scroll position (in data indices) the cells were last laid out at.</summary>
    public float currentPosition;

    protected TContext context;
    protected List<TData> cellData = new List<TData>();

    protected virtual void Awake()
    {
        if (cellBase)
        {
            cellBase.SetActive(false);
        }
    }

    /// <summary>Stores the context and hands it to every cell, present and future.</summary>
    protected void SetContext(TContext context)
    {
        this.context = context;
        for (int i = 0; i < cells.Count; ++i)
        {
            cells[i].SetContext(context);
        }
    }

    /// <summary>Lays the cells out again at the current position, refreshing every cell's content.</summary>
    protected void UpdateContents()
    {
        UpdatePosition(currentPosition, true);
    }

    /// <summary>Moves the view to a scroll position (in data indices) and lays the cells out.</summary>
    protected void UpdatePosition(float position)
    {
        UpdatePosition(position, false);
    }

    void UpdatePosition(float position, bool forceUpdateContents)
    {
        currentPosition = position;

        float p = position - (cellOffset / cellInterval);
        int firstIndex = Mathf.CeilToInt(p);
        float firstPosition = (Mathf.Ceil(p) - p) * cellInterval;

        int needed = Mathf.CeilToInt((1f - firstPosition) / cellInterval);
        while (cells.Count < needed && cellBase)
        {
            GameObject go = Instantiate(cellBase, cellContainer);
            go.SetActive(true);
            FancyScrollViewCell<TData, TContext> cell = go.GetComponent<FancyScrollViewCell<TData, TContext>>();
            cell.SetContext(context);
            cell.DataIndex = -1;
            cells.Add(cell);
        }

        int count = cellData.Count;
        for (int i = 0; i < cells.Count; ++i)
        {
            FancyScrollViewCell<TData, TContext> cell = cells[i];
            int dataIndex = firstIndex + i;
            float cellPosition = firstPosition + (i * cellInterval);

            if (loop && 0 < count)
            {
                dataIndex = ((dataIndex % count) + count) % count;
            }

            if (dataIndex < 0 || dataIndex >= count || 1f < cellPosition)
            {
                cell.gameObject.SetActive(false);
                continue;
            }

            if (forceUpdateContents || cell.DataIndex != dataIndex || !cell.gameObject.activeSelf)
            {
                cell.DataIndex = dataIndex;
                cell.gameObject.SetActive(true);
                cell.UpdateContent(cellData[dataIndex]);
            }

            cell.UpdatePosition(cellPosition);
        }
    }
}
