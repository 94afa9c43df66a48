/*
 * Holds one context-menu bump entry: a display name, a value that ToString returns, and a variable
 * string. A static helper tests whether text begins with one of the break strings.
 */
using System;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// Provides a Key Value Pair for Bump Values for the context menu
	/// </summary>
	public class BumpValue
	{
        /// <summary>
        /// Checks the entries in array order and stops at the first prefix match; an empty string
        /// returns false, and a null argument throws when StartsWith is called on it.
        /// </summary>
        public static bool IsBreakChar(string sbreak) {
          for (int i = 0; i < BREAKCHARS.Length; i++) {
            if (sbreak.StartsWith(BREAKCHARS[i])) {
              return true;
            }
          }
          return false;
        }

        public static string[] BREAKCHARS = new string[]{"-","+","/","*","(",")",","," "};

		string _bumpName;
		string _bumpVal;
		string _bumpVar;
        /// <summary>
        /// Break characters for each Bump Entry.
        /// Null for user defined strings.
        /// </summary>
        string _breakChars;

		public BumpValue(string name, string val, string var, string breakChars)
		{
            _breakChars = breakChars;
            // A null breakChars argument is stored as an empty string.
            if (_breakChars == null) _breakChars = "";
			_bumpName = name;
			_bumpVal = val;
			_bumpVar = var;
		}

        public string mDisplay
        {
            get
            {
                return _bumpName;
            }
        }
		public string Var
		{
			get
			{
				return _bumpVar;
			}
		}

        /// <summary>
        /// Returns the value, not the display name, so anything that lists a BumpValue by calling
        /// ToString shows the value.
        /// </summary>
        public override string ToString()
        {
            return _bumpVal;
        }
    }

}
