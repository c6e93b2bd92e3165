// Stand-in for the UI extensions' accordion element (no Unity here, no layout): a Toggle (group and isOn come from it)
// whose open state is its isOn; SetAccordion would lay that state out, and there is no layout here.
using UnityEngine.UI;

public class UIAccordionElement : Toggle
{
    /// <summary>Applies the open or closed state (isOn) to the layout; nothing is laid out here.</summary>
    public void SetAccordion()
    {
    }
}
