// Stand-in for the FancyScrollView SDK's cell base class (no Unity here): the scroll view sets DataIndex and calls the
// three hooks that cells override.
using UnityEngine;

public class FancyScrollViewCell<TData, TContext> : MonoBehaviour where TContext : class
{
    /// <summary>Index of the data this cell shows.</summary>
    public int DataIndex { get; set; }

    public virtual void SetContext(TContext context)
    {
    }

    public virtual void UpdateContent(TData itemData)
    {
    }

    /// <summary>position: where the cell sits in the visible range, 0..1.</summary>
    public virtual void UpdatePosition(float position)
    {
    }
}
