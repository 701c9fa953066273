namespace IXRARIX.UI.Inspector
{
    /// <summary>
    /// The colours of an inspector's category headers and rows.
    /// </summary>
    public enum ETColorTheme
    {
        GrayTheme,
    }
}
