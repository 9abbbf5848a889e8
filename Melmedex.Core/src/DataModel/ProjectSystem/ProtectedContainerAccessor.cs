using System.Collections.Generic;

namespace Melmedex.Core.DataModel.ProjectSystem
{
    /// <summary>Read access to the entities of one container, handed out with container events.</summary>
    public class ProtectedContainerAccessor
    {
        public ProtectedContainerAccessor(DataContainerReference container)
        {
            Container = container;
        }

        public DataContainerReference Container { get; }

        public IEnumerable<DataReference> GetAllDataReferences() =>
            Container.IsAlive ? Container.Model.GetAllDataReferences(Container) : new DataReference[0];
    }
}
