/*
 * Holds a static three-way summary of paired flag values, returning 0, 1 or 2 for all set, mixed,
 * or none set.
 */
namespace TELTANEX.VALRIBEX.Storage
{
	/// <summary>
	/// ValueEquations
	/// 
	/// This class provides, a series of precalculated value equations that
	/// are used primarily as Destination equations for a Virtual Meter, 
	/// that can be used as a destination for controls.  It also provides a
	/// number of available equations that can be selected as the recall 
	/// equation for a control.
	/// </summary>
	public class DRADETIASpecial
	{
		/// <summary>
		/// DRADETIASpecial -- Arguments are 2 lists. The first list is the state of the checkboxes
		/// in the first 8 band group, the second argument is the 
		/// state of the remaning 8 bands.  If all 4 are in the same
		/// state return 0, if all 4 are in different state (mixed)
		/// return 1. If all 4 are not in a state return 2.
		/// </summary>
		/// <param name="P"></param>
		/// <returns>0 , 1 or 2</returns>
		public static double DRADETIASpcl( double[] P)
		{
            double size = 0;
            // Sums the elements in pairs; with an odd length the last element is never added, so
            // {1, 1, 1} sums to 2 and returns 1.
            for (int i = 0; i < P.Length / 2; i++)
            {
                size += P[i * 2] + P[i * 2 + 1];
            }
            // Treats each element as a 0 or 1 flag: {1, 1, 1, 1} sums to its length 4 and gives 0,
            // {0, 0} gives 2, {1, 0} gives 1, and an empty array gives 0.
            if (size == P.Length)
                return 0;
            else if (size == 0)
                return 2;
            else
                return 1;
		}
    }
}
