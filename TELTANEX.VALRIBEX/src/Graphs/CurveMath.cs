/*
 * Defines an ICurveMath implementation with no members beyond an empty constructor.
 */
namespace TELTANEX.VALRIBEX.Graphs
{
    public class CurveMath : ICurveMath
    {
        public CurveMath()
        {
        }
    }
}
