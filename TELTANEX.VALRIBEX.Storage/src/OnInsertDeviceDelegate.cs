namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// Called by a menu item that inserts a device of the product the item names.
    /// </summary>
    public delegate void OnInsertDeviceDelegate(object sender, System.EventArgs e);
}
