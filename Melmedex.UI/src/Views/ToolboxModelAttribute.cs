using System;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// Attribute to be placed on classes derived from <see cref="ToolboxModel"/> [optional]
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]

    public sealed class ToolboxModelAttribute : Attribute
    {
        public ToolboxModelAttribute()
        {
            // Instances are shared between workspaces unless the attribute turns this off.
            SharedInstanceBetweenWorkspaces = true;
        }

        public bool SharedInstanceBetweenWorkspaces { get; set; }

    }
}
