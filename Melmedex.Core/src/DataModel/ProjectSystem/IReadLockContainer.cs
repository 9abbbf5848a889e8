using System;

namespace Melmedex.Core.DataModel.ProjectSystem
{
    /// <summary>Holds a container for reading until the returned object is disposed.</summary>
    public interface IReadLockContainer
    {
        IDisposable ContainerReadLock(DataContainerReference container);
    }
}
