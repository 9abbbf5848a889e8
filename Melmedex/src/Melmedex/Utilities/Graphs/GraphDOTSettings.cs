/*
 * Flags that can be combined to pick DOT graph rendering options; All is 0xff, which sets every
 * bit.
 */
using System;

namespace Melmedex.Utilities.Graphs
{
  [Flags]
  public enum GraphDOTSettings
  {
    None       = 0x0,
    ColorArcs  = 0x1, 
    ColorNodes = 0x2,
    UseSubGraphs = 0x4,
    UseRanks = 0x8,
    All        = 0xff, 
  }
}
