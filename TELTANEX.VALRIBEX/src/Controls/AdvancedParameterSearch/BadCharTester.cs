namespace TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch
{
    /// <summary>
    /// Checks text typed into the search boxes before it is turned into a search pattern. The
    /// search engines escape the regular-expression characters a name can hold
    /// (\ + [ ] ( ) $ ^ @ &lt; &gt;) and join the words with ".*"; the characters tested here are
    /// the ones that would still break such a pattern or change what it matches (a quantifier
    /// following ".*", an alternation).
    /// </summary>
    public static class BadCharTester
    {
        private static readonly char[] _defaultBadChars = new char[] { '*', '?', '{', '}', '|' };

        /// <summary>
        /// True when the text holds one of the default bad characters (* ? { } |) or a control
        /// character. Null and empty text have none.
        /// </summary>
        public static bool HasDefaultBadChars(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            if (text.IndexOfAny(_defaultBadChars) >= 0)
            {
                return true;
            }
            foreach (char c in text)
            {
                if (char.IsControl(c))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
