using System;

namespace Melmedex.Utilities.Apip
{
    /// <summary>
    /// An <see cref="IApipService"/> whose Dispose stops it.
    /// </summary>
    public interface IDisposableApipService : IApipService, IDisposable
    {
    }
}
