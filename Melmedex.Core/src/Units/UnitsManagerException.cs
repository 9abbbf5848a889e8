using System;

namespace Melmedex.Core.Units
{
    /// <summary>Thrown when a unit is unknown or two units measure different things.</summary>
    public class UnitsManagerException : Exception
    {
        public UnitsManagerException(string message) : base(message) { }
    }
}
