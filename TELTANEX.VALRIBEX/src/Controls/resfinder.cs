/// <summary>
/// Anchor for the images embedded in this library. It lies in the global namespace, so
/// new Bitmap(typeof(resfinder), name) and ToolboxBitmap(typeof(resfinder), name) look an image up
/// under its full name ("TELTANEX.VALRIBEX.Controls.Images...."), the same name that
/// GetManifestResourceStream is given elsewhere.
/// </summary>
internal class resfinder
{
}
