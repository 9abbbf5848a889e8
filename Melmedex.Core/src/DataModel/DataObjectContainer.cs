using Melmedex.Core.DataModel.ProjectSystem;

namespace Melmedex.Core.DataModel
{
    /// <summary>A container of the data model that data objects are added to.</summary>
    public class DataObjectContainer
    {
        public DataObjectContainer(DataContainerReference containerReference)
        {
            ContainerReference = containerReference;
        }

        public DataContainerReference ContainerReference { get; }
        public string Name => ContainerReference.Name;

        /// <summary>Makes the object an entity of this container, each state value set through its spec.</summary>
        public DataReference AddDataObject(DataObject dataObject)
        {
            ProjectDataModel model = ContainerReference.Model;
            if (!model.HasType(dataObject.TypeSpec.TypeString))
                model.RegisterType(dataObject.TypeSpec);
            DataReference entity = model.AddEntity(ContainerReference, dataObject.TypeSpec.TypeString, dataObject.Name);
            foreach (var pair in dataObject.State)
                model.SetProperty(entity, pair.Key, pair.Value);
            dataObject.SetDataReference(entity);
            model.Bind(entity, dataObject);
            return entity;
        }
    }
}
