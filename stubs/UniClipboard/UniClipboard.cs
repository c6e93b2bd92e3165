// Stand-in for the UniClipboard plug-in (no system clipboard here): the clipboard is a text kept in memory.
public static class UniClipboard
{
    private static string text = string.Empty;

    public static void SetText(string str)
    {
        text = str;
    }

    public static string GetText()
    {
        return text;
    }
}
