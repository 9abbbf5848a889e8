/*
 * Identifies a container by its owning model, type and name. Separately built references with the
 * same three parts are equal, and IsAlive asks the model on each call.
 */
namespace Melmedex.Core.DataModel.ProjectSystem
{
    /// <summary>Points at one container of a data model (a project document). Alive while the model holds it.</summary>
    public class DataContainerReference
    {
        /// <summary>
        /// Internal, so only code in this assembly, such as ProjectDataModel.AddContainer, creates
        /// references tied to a model.
        /// </summary>
        internal DataContainerReference(ProjectDataModel model, string type, string name)
        {
            Model = model;
            Type = type;
            BaseName = name;
        }

        internal ProjectDataModel Model { get; }
        public string Type { get; }
        public string BaseName { get; }
        public string Name => BaseName;
        public bool IsAlive => Model.HasContainer(this);

        public override bool Equals(object obj)
        {
            var other = obj as DataContainerReference;
            // The model is compared by identity, so the same type and name in two models are
            // different containers.
            return other != null && ReferenceEquals(other.Model, Model) && other.Type == Type && other.BaseName == BaseName;
        }

        /// <summary>
        /// Leaves the model out of the hash; equal references share type and name, so the hash
        /// still agrees with Equals.
        /// </summary>
        public override int GetHashCode() => (Type + "/" + BaseName).GetHashCode();

        /// <summary>
        /// Gives "Type:Name", e.g. "Project:Main"; DataReference.ToString puts this before its "/".
        /// </summary>
        public override string ToString() => Type + ":" + BaseName;
    }
}
