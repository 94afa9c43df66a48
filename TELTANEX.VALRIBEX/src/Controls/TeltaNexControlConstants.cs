namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Names shared by the control classes. ToolboxName and ToolboxOrder are the toolbox
    /// attributes under short names, for files that alias them (see TeltaNexRotaryEncoder.cs);
    /// being subclasses of ToolboxNameAttribute and ToolboxOrderAttribute, they are found by
    /// every reader that looks for those.
    /// </summary>
    public static class TeltaNexControlConstants
    {
        /// <summary>
        /// [ToolboxName("...")] through an alias: the name the control has in the toolbox.
        /// </summary>
        [System.AttributeUsage(System.AttributeTargets.All)]
        public sealed class ToolboxName : ToolboxNameAttribute
        {
            public ToolboxName(string name)
                : base(name)
            {
            }
        }

        /// <summary>
        /// [ToolboxOrder(n)] through an alias: the control's position in the toolbox.
        /// </summary>
        [System.AttributeUsage(System.AttributeTargets.All)]
        public sealed class ToolboxOrder : ToolboxOrderAttribute
        {
            public ToolboxOrder(int order)
                : base(order)
            {
            }
        }
    }
}
