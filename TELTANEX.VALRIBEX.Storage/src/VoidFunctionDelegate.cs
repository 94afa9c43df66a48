namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// A method that takes nothing and returns nothing: used for notifications with no data (for
    /// example ImageLibrarian.Serializing) and for work marshalled onto another thread.
    /// </summary>
    public delegate void VoidFunctionDelegate();
}
