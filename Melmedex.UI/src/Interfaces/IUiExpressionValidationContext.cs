using Melmedex.Core.DataModel;

namespace Melmedex.UI.Interfaces
{
    /// <summary>
    /// Interface that defines the behavior of expression evaluation for the UI
    /// </summary>
    public interface IUiExpressionValidationContext
    {
        /// <summary>
        /// Get the most specific icon for the field variable <paramref name="fieldVariableName"/>
        /// </summary>
        string GetFieldVariableIcon(DataReference entity, string memberPath, string fieldVariableName);

        /// <summary>
        /// Get the most specific tool tip for the field variable <paramref name="fieldVariableName"/>
        /// </summary>
        string GetFieldVariableToolTip(DataReference entity, string memberPath, string fieldVariableName);

        /// <summary>
        /// Get the most specific icon for <paramref name="function"/>
        /// </summary>
        string GetFieldFunctionIcon(DataReference entity, string memberPath, string function);

        /// <summary>
        /// Get the most specific tooltip for <paramref name="function"/>
        /// </summary>
        string GetFieldFunctionToolTip(DataReference entity, string memberPath, string function);

        /// <summary>
        /// Get the most specific widget string for <paramref name="function"/>
        /// </summary>
        string GetFieldFunctionsWidgetString(DataReference entity, string memberPath, string function);

        /// <summary>
        /// Check if tabular data is supported for property editor widget
        /// </summary>
        bool IsTabularDataSupported(DataReference entity, string memberPath);

        /// <summary>
        /// Check if tabular data is supported for table view
        /// </summary>
        bool IsTabularDataTableVisible(DataReference entity, string memberPath);

        /// <summary>
        /// Check if tabular data is supported for chart view
        /// </summary>
        bool IsTabularDataChartVisible(DataReference entity, string memberPath);

        /// <summary>
        /// Check if reuse as named expression button will be visible and enabled on property editor widget
        /// </summary>
        bool IsReuseAsNamedExpressionSupported(DataReference entity, string memberPath);
    }
}
