namespace TELTANEX.VALRIBEX.Components.Interfaces
{
    /// <summary>
    /// A window that shows its context menu where the user right-clicked.
    /// </summary>
    public interface ISupportMenu
    {
        void ShowMenu(System.Drawing.Point pnt);
    }
}
