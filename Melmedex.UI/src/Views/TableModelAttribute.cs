/*
 * Marks a class as a table model under a mapping name that defaults to "Default". The attribute
 * applies once per class and is not inherited by subclasses.
 */
using System;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// Attribute to mark a class as a TableModel.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class TableModelAttribute : Attribute
    {
        private string _mappingName;

        public TableModelAttribute()
        {
            _mappingName = "Default";
        }

        public string MappingName
        {
            get { return _mappingName; }
            set { _mappingName = value; }
        }

    }
}
