namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Marks a container (panel, tab page, custom panel) that controls may be imported or pasted
    /// into, including controls made from parameters on the clipboard.
    /// </summary>
    public interface IAcceptsImportOrPaste
    {
    }
}
