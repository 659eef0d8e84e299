using UnityEngine;

public static class UILabelExtensions
{
    /// <summary>
    /// Whether the last line of the text prints within the label's width.
    /// </summary>
    public static bool FitsInLabel(this UILabel label, string value)
    {
        string[] lines = (value ?? string.Empty).Split('\n');
        string text = label.text;

        label.text = lines[lines.Length - 1];
        bool fits = label.printedSize.x <= label.width;
        label.text = text;

        return fits;
    }
}
