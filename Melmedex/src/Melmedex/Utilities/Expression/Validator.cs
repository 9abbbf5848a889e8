/*
 * Token codes and a value struct for an expression grammar parsed with QUT.Gppg; error is 1 and
 * EOF is 2.
 */
using System;
using QUT.Gppg;

namespace Melmedex.Utilities.Expression
{
  public enum Tokens {error=1,EOF=2,CODE=3,OR=4,AND = 5,
    LPAR=6,RPAR=7};
  public struct ValueType
  { 
    public Object oVal;
    public String sVal;
  }
}
