namespace TELTANEX.VALRIBEX.Components.AccessControl
{
    /// <summary>
    /// Tells whether what was entered (passwords, names) passed its checks.
    /// </summary>
    public delegate void ValidationHandler(bool isValidated);
}
