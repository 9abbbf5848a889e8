using System;
using Melmedex.Utilities.Sdk;

namespace Melmedex.Utilities.Registry
{
	/// <summary>Specifies the parameters to be passed to an internal MELMEDEX registry API call.</summary>
	/// <remarks>This is the same error code range for internal registry functions.</remarks>
	[Published]
	public enum RegistryResult // same as MelvirenReg_Responses
	{
		// all invalid response status codes need to be negative
		#region INVALID codes (correspond to MelvirenReg_Responses. Use same name as MelvirenReg_Responses, except to remove "MelvirenReg_")
		/// <summary>the operation is not implemented</summary>
		[Published(SupportLevel.MelmedexInternal)]
		NotImplemented = -10,

		/// <summary>key has external references, cannot proceed</summary>
		[Published(SupportLevel.MelmedexInternal)]
		KeyHasExternalReference = -9,

		/// <summary>key already exists even though the user requested it to be create_new</summary>
		[Published(SupportLevel.MelmedexInternal)]
		KeyAlreadyExists = -8,

		/// <summary>the specified key did not exist.</summary>
		[Published]
		KeyNotFound = -7,

		/// <summary>the requested value was not found.</summary>
		[Published]
		ValueNotFound = -6,

		/// <summary>the value already exists even though the user requested it to be created_new.</summary>
		[Published(SupportLevel.MelmedexInternal)]
		ValueAlreadyExists = -5,

		/// <summary>the buffer was too small.</summary>
		[Published(SupportLevel.MelmedexInternal)]
		BufferTooSmall = -4,

		/// <summary>MelvirenReg object passed in was invalid.</summary>
		[Published]
		InvalidParameter = -3,

		/// <summary>the key was not open.</summary>
		[Published]
		KeyNotOpen = -2,

		/// <summary>the operation failed.</summary>
		[Published]
		Failed = -1,
		#endregion

		// all valid response status codes need to be positives
		#region VALID codes (all are new)
		/// <summary>the operation succeeded.</summary>
		[Published]
		Success = 0,

		/// <summary>Returned from Does and Is functions; should not be returned by the constructors.</summary>
		[Published(SupportLevel.MelmedexInternal)]
		False = 1,
		#endregion
	}

	/// <summary>Specifies the value types that can be used for an registry entry.</summary>
	[Published]
	public enum RegistryValueType // same as MelvirenReg_ValueTypes
	{
		/// <summary>
		/// Zero means no known type, so a zero that was never set is never read as one of the real
		/// types; the values from 1 to 5 must match the native value type codes.
		/// </summary>
		UnknownType = 0,

		/// <summary>This ValueType represents a double value of a registry entry.</summary>
		[Published]
		Double = 1,

		/// <summary>This ValueType represents a string value used by the string key of a registry entry</summary>
		[Published]
		String = 2,

		/// <summary>This ValueType represents a boolean value used to highlight a binary toggle of a registry entry</summary>
		[Published]
		Bool = 3,

		/// <summary>This ValueType represents a 32 bit integer value used to highlight a countable scalar of a registry entry</summary>
		[Published]
		Int32 = 4,

		/// <summary>This ValueType represents a 64 bit integer value used to handle a countable scalar of a registry entry</summary>
		[Published]
		Int64 = 5,
	};

	/// <summary>Describes the behavior of a file with regards to registry objects,
	/// such as whether to load only administrator or user.</summary>
	[Published]
	public enum RegistryObjectType // same as MelvirenReg_ObjectType
	{
		/// <summary>Unknown access mode e.g. when a registry file with explicitly defined access mode is opened</summary>
		UnknownAccess = -1,

		/// <summary>Administrator access mode</summary>
		[Published]
		Administrator = 0,

		/// <summary>User access mode</summary>
		[Published]
		User = 1,
	};
}
