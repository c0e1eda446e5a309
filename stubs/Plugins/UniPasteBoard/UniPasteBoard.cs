// Stand-in for the UniPasteBoard plug-in (the device clipboard): one in-memory clipboard.

/// <summary>
/// The device clipboard.
/// </summary>
public static class UniPasteBoard
{
    private static string _text = string.Empty;

    /// <summary>The text on the clipboard ("" when empty).</summary>
    public static string GetClipBoardString()
    {
        return _text;
    }

    /// <summary>Puts the text on the clipboard.</summary>
    public static void SetClipBoardString(string text)
    {
        _text = text ?? string.Empty;
    }
}
