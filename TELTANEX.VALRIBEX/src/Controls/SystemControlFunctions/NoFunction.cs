namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// The empty function: what an unknown or unset function type loads as. It does nothing and
    /// counts as not connected.
    /// </summary>
    public class NoFunction : SystemFunction
    {
        public NoFunction()
        {
            _type = SystemFunctionType.None;
        }

        public override SystemFunction Copy()
        {
            SystemFunction copy = new NoFunction();
            copy.IsOnFunction = IsOnFunction;
            return copy;
        }

        /// <summary>
        /// Does nothing.
        /// </summary>
        public override void Execute()
        {
        }
    }
}
