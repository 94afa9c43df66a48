using System;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// Marks a device (Node) class whose devices accept parameter values set as a percentage of
    /// the parameter's range (the HiQnet ParamSetPercent message), besides values in the
    /// parameter's own data type. Derived device classes inherit the mark.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class SupportsSVSetPercent : Attribute
    {
    }
}
