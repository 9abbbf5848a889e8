namespace Melmedex.Utilities.Sdk
{
	/// <summary>Specifies the level of support of a published member.</summary>
	public enum SupportLevel
	{
		/// <summary>
		/// Zero is the default, so a member whose support level is not set is treated as Sdk.
		/// </summary>
		Sdk = 0,

		/// <summary>
		/// Members marked with this level are for internal use only and are not part of the Sdk
		/// surface.
		/// </summary>
		MelmedexInternal = 1,

		/// <summary>The further levels that published members name.</summary>
		Internal, External, Unsupported, Limited, Extension, Supported, Provisional, Wrapable, BC, SemiPublic, Fully, SupportedPre160, Public, BETA, PrivateForPrireza, Experimental, EDT, Deprecated,
	}
}
