/*
 * Compares by name only: two references with the same Name are equal and hash alike, and a null
 * name hashes to 0. ToString returns the name, so a null name gives null.
 */
namespace Melmedex.Core.Messaging
{
    /// <summary>Names the object a stored message comes from.</summary>
    public class ObjectReference
    {
        public ObjectReference(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as ObjectReference;
            return other != null && other.Name == Name;
        }

        public override int GetHashCode()
        {
            return Name == null ? 0 : Name.GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
