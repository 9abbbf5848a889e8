namespace Melmedex.UI
{
  using System;

  using Melmedex.Core.DataModel;
  using Melmedex.Core.DataSpecs;


  /// <summary>
  /// Defines a Preference Action Jot UI element
  /// </summary>
  /// <remarks>
  /// This class has no spec members.
  /// </remarks>
  public class PreferenceActionSpec : StringSpec
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public PreferenceActionSpec()
      : base()
    {
    }
  }
}
