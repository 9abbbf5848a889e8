/*
 * Scanner base holding a settable location; yywrap returning true tells the scanner that no
 * further input follows the current source.
 */
using System;

namespace Melmedex.Utilities.Expression
{
	using QUT.Gppg;
	using System;

	public abstract class ScanBase : AbstractScanner<ValueType,LexLocation> {
	  private LexLocation __yylloc = new LexLocation();
	  public override LexLocation yylloc { get { return __yylloc; } set { __yylloc = value; } }
	  protected virtual bool yywrap() { return true; }
	}
}
