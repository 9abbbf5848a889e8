/*
 * Thrown by the data model when a requested container, entity, entity type or property does not
 * exist.
 */
using System;

namespace Melmedex.Core.DataModel.ProjectSystem
{
    public class DataEntityNotFoundException : Exception
    {
        public DataEntityNotFoundException(string message) : base(message) { }
    }
}
