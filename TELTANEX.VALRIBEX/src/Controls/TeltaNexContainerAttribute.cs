using System;

namespace TELTANEX.VALRIBEX.Controls
{
  /// <summary>
  /// Attribute class that marks a Panel as a Happy Container.
  /// </summary>
  [AttributeUsage(AttributeTargets.All)]
  public class TeltaNexContainerAttribute : System.Attribute
  {
    /// <summary>
    /// Marker only; it carries no data, so its presence is all that matters.
    /// </summary>
    public TeltaNexContainerAttribute()
      : base()
    {
    }

  } // class TeltaNexContainerAttribute

} // namespace TELTANEX.VALRIBEX.Controls
