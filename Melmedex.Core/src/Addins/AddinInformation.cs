/*
 * Pairs a registered add-in object with the name it was registered under and the assembly it came
 * from.
 */
using System.Reflection;

namespace Melmedex.Core.Addins
{
    /// <summary>A loaded add-in: its name, its assembly and its add-in object.</summary>
    public class AddinInformation
    {
        public AddinInformation(string name, Assembly assembly, object addin)
        {
            Name = name;
            AddinAssembly = assembly;
            Addin = addin;
        }

        public string Name { get; private set; }
        public Assembly AddinAssembly { get; private set; }
        public object Addin { get; private set; }

        public string AddinAssemblyName
        {
            // Null when the add-in was registered with a null assembly; otherwise the assembly's
            // simple name, without version or culture.
            get { return AddinAssembly == null ? null : AddinAssembly.GetName().Name; }
        }
    }
}
