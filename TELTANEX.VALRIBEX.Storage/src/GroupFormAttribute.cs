using System;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// Marks a plug-in form meant for a group of devices. The cache tool only reports it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class GroupFormAttribute : Attribute
    {
    }
}
