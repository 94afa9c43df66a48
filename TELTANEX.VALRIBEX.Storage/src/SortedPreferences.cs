namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// The system explorer's sorting preferences; the explorer keeps one and the desktop holds the
    /// program's ("SortedPreferences").
    /// </summary>
    public class SortedPreferences
    {
    }
}
