using System;

namespace NUnit.Framework
{
    /// <summary>
    /// The NUnit 2 name of OneTimeSetUp, which the first commit's GroupingTests use; NUnit 3
    /// dropped the name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class TestFixtureSetUpAttribute : OneTimeSetUpAttribute
    {
    }
}
