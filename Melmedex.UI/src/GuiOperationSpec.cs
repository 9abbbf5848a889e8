using System;
using Melmedex.Core.Commands;
using Melmedex.Core.DataSpecs;

namespace Melmedex.UI
{

    /// <summary>
    /// This class provides a specification to capture an instance of a <see cref="GuiOperation"/>.  It validates to
    /// itself or null.
    /// </summary>
    public class GuiOperationSpec : GenericDataSpec<GuiOperation>
    {

        /// <summary>
        /// Null means any GuiOperation subtype is accepted; the setter rejects any type that does
        /// not derive from GuiOperation.
        /// </summary>
        private Type _guiOpType;

        /// <summary>
        /// Internal constructor.
        /// </summary>
        /// <remarks>Only called by serializer.</remarks>
        internal GuiOperationSpec()
        {
            // Serializer-built specs start read-only with no type restriction, so Validate passes
            // every value through.
            Access = SpecAccess.ReadOnly;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="guiOpType">Type that is returned to Execute the operation.  It must derive from <see cref="GuiOperation"/>.</param>
        public GuiOperationSpec(Type guiOpType)
        {
            Access = SpecAccess.ReadOnly;
            GuiOpType = guiOpType;
        }

        /// <inheritdoc/>
        protected override object GetDataDefault()
        {
            // No default operation exists, so an invalid value validates to null.
            return null;
        }

        /// <summary>
        /// Get or set the type of the <see cref="GuiOperation"/> represented by the <see cref="DataSpec"/>.
        /// </summary>
        /// <remarks>
        /// The Value will always A subclass of <see cref="GuiOperation"/>.  If set to <c>null</c>, then all subclasses of 
        /// <see cref="GuiOperation"/> are valid.  The default is <c>null</c>.
        /// </remarks>
        public Type GuiOpType
        {
            get
            {
                return _guiOpType;
            }
            set
            {
                if (value != null && !typeof(GuiOperation).IsAssignableFrom(value))
                    throw new ArgumentException("GuiOpType must be of GuiOperation.");

                _guiOpType = value;
            }
        }

        /// <summary>
        /// The preferred method to use to validate values against the spec.
        /// </summary>
        /// <param name="value">Value to validate.</param>
        /// <param name="context">Optional context to setup the spec.</param>
        /// <returns>Return the validated value or null (which means the default) if the value is invalid.</returns>
        /// <remarks>
        /// Most data specs can validate with a *simple* object, e.g. a string, integer, etc.  In addition, the types
        /// returned by the validation function are usually limited to *known* value types, i.e. string, integer, float,
        /// array, and entity.
        /// </remarks>
        public override object Validate(object value, Melmedex.Core.IExecutionContext context)
        {
            // A null value fails IsInstanceOfType, so it returns null when a type is set and
            // passes through as null when none is set.
            if (GuiOpType != null && !GuiOpType.IsInstanceOfType(value))
            {
                return null;
            }

            return value;
        }


    }  // GuiOperationSpec

} 
