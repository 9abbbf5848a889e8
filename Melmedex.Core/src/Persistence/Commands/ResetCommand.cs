using Melmedex.Core.Commands;
using Melmedex.Core.Project;

namespace Melmedex.Core.Persistence.Commands
{
    /// <summary>New project: an empty project takes the open one's place.</summary>
    public static class ResetCommand
    {
        public const string Name = "Persistence.Reset";

        public static void InvokeAndWait(IProtectedContext context)
        {
            context.InvokeAsync(Name).Wait();
        }

        internal static object Execute(IProtectedContext context, CommandManager.ArgDictionary args)
        {
            Kernel kernel = CommandHelper.KernelOf(context);
            kernel.ReplaceProject(new ProjectModel(kernel));
            return null;
        }
    }
}
