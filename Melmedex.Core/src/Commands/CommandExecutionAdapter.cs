using System.Collections.Generic;

namespace Melmedex.Core.Commands
{
    /// <summary>Is asked before every command run of the context it is added to, and may change how it runs.</summary>
    public abstract class CommandExecutionAdapter
    {
        public virtual InvokeConfiguration PrepareInvokeConfiguration(InvokeConfiguration invokeConfiguration, string activityName,
            IDictionary<string, object> arguments, CommandSpec commandSpec)
        {
            return invokeConfiguration;
        }

        public virtual void PrepareSubcontextForScriptReplay(IProtectedContext newSubContext)
        {
        }
    }
}
