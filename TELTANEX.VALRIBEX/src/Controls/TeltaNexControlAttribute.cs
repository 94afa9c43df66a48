using System;

namespace TELTANEX.VALRIBEX.Controls
{
  /// <summary>
  /// Attribute class that marks a Control as a Happy Control.
  /// </summary>
  [AttributeUsage(AttributeTargets.All)]
  public class TeltaNexControlAttribute : System.Attribute
  {
    /// <summary>
    /// Marker only; it carries no data, so its presence is all that matters.
    /// </summary>
    public TeltaNexControlAttribute()
      : base()
    {
    }

  } // class TeltaNexControlAttribute

} // namespace TELTANEX.VALRIBEX.Controls
