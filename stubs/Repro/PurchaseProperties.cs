// Stand-in for the Repro SDK for Unity's purchase properties (no analytics service here): keeps the values set on it.
public class PurchaseProperties
{
    public string ContentName { get; private set; }
    public string ContentCategory { get; private set; }
    public int NumItems { get; private set; }
    public string Extras { get; private set; }

    public void SetContentName(string contentName)
    {
        ContentName = contentName;
    }

    public void SetContentCategory(string contentCategory)
    {
        ContentCategory = contentCategory;
    }

    public void SetNumItems(int numItems)
    {
        NumItems = numItems;
    }

    /// <summary>extras is a JSON text.</summary>
    public void SetExtras(string extras)
    {
        Extras = extras;
    }
}
