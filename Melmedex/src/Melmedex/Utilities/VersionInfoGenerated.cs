namespace Melmedex.Utilities
{
   /// <summary>
   /// These are compile-time constants, so callers see new values only after they are rebuilt.
   /// </summary>
   internal class VersionInfoGenerated
   {
      /// <summary>
      /// Release descriptive name e.g. "2022 R2"
      /// </summary>
      public const string ReleaseVer    = "2022 R2";

      /// <summary>
      /// Release descriptive year e.g. "2008"
      /// </summary>
      public const string ReleaseYear   = "2022";
   }
}
