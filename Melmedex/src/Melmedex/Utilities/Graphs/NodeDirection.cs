/*
 * Flags for a node's input and output sides; they combine as 0x03.
 */
using System;

namespace Melmedex.Utilities.Graphs {
  [Flags]
  public enum NodeDirection {
    Input = 0x01,
    Output = 0x02
  }
}
