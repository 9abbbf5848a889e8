/*
 * Wraps a string so that a null input is stored and returned as an empty string.
 */
namespace Melmedex.Utilities
{
	internal class KnownToken
	{
		private string _value;
		internal KnownToken(string value)
		{
			if(value == null)
				value = string.Empty;
			_value = value;
		}
		internal string Value
		{
			get { return _value; }
		}
	}
}
