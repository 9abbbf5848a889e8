namespace Melmedex.Core.DataModel
{
    /// <summary>Names an entity within its container: its type and its name.</summary>
    public struct TypeNamePair
    {
        public TypeNamePair(string type, string name)
        {
            Type = type;
            Name = name;
        }

        public string Type { get; }
        public string Name { get; }

        public override string ToString() => Type + ":" + Name;
    }
}
