/*
 * Runs a recently used journal script chosen from a numbered menu slot. RecentScriptFilesGui sets
 * the file type to journal files in its constructor. Each of the twenty subclasses then picks a
 * slot with SetIndex and a menu position under File, Scripting. Both Invoke overloads end in the
 * two-argument one. It settles on a path, turns a "File" argument that fails journal validation
 * into null, and runs the script while UIManager.Instance.ExecutingScript is held true.
 */
using System;
using System.IO;
using Melmedex.Core.Commands;
using Melmedex.Core.Commands.Standard;
using Melmedex.Core.Events;
using Melmedex.Core.FileManagement;
using Melmedex.Core.Locale;
using Melmedex.UI.Attributes;
using Melmedex.UI.Dialogs;
using Melmedex.UI.Standard;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// This base type has no MenuEntry attribute of its own; each subclass below adds one with its
    /// own priority.
    /// </summary>
    [GuiOperation("Run Recent Script", AllowNestedOperations = true)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentScriptFilesGui : RecentProjectBaseOperation
    {
        /// <summary>
        /// A base constructor runs before a derived one, so the file type is set before each
        /// subclass constructor calls SetIndex. For RecentScriptFilesGui7 the order is SetType with
        /// the journal type name, then SetIndex(7).
        /// </summary>
        public RecentScriptFilesGui()
        {
            SetType(FileTypesContainer.Journal_FileType_Name);
        }

        /// <summary>
        /// The no-argument entry puts the result of GetPath into a "File" argument and forwards it.
        /// The slot's path therefore goes through the same validation as a path supplied by a
        /// caller.
        /// </summary>
        public override void Invoke(GuiOperationContext context)
        {
            GuiOperationArgs arg = new GuiOperationArgs();
            arg["File"] = GetPath();
            Invoke(context, arg);
        }

        public override void Invoke(GuiOperationContext context, GuiOperationArgs args)
        {
            String path = string.Empty;

            // A "File" argument takes precedence over the slot. Without one, the path from GetPath
            // is used directly and is not validated.
            if (args.ContainsData("File"))
            {
                // The as cast gives null when the stored value is not a string, and a null path
                // means no script is run.
                path = args["File"] as String;
                // The journal-type check runs only on a non-empty path, and a path that fails it
                // becomes null so the run below is skipped. A null or empty value bypasses the
                // check, and an empty string still reaches the run because only null stops it.
                if (!string.IsNullOrEmpty(path) && !RecentlyUsedFilesOperation.ValidatePath(path, FileTypesContainer.Journal_FileType_Name))
                {
                    path = null;
                }
            }
            else
            {
                path = GetPath();
            }
            
            if (path != null)
            {
                try
                {
                    // The flag is raised before the script command and lowered in finally. It is
                    // cleared again even when the command throws.
                    UIManager.Instance.ExecutingScript = true;
                    RunScriptCommand.InvokeAndWait(context.CommandContext, path);
                }
                finally
                {
                    UIManager.Instance.ExecutingScript = false;
                }
            }
        }
    }

    /// <summary>
    /// This is slot 1. Each later slot adds 0.01 to the priority, so priorities run from 100.01 to
    /// 100.20 in slot order.
    /// </summary>
    [GuiOperation("Recently Open 1", AllowNestedOperations = true)]
    [MenuEntry("File, Scripting", Priority = 100.01f)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentScriptFilesGui1 : RecentScriptFilesGui
    {
        public RecentScriptFilesGui1()
        {
            // This selects slot 1 for the inherited Invoke path, which reads the slot through
            // GetPath.
            SetIndex(1);
        }
    }

    [GuiOperation("Recently Open 2", AllowNestedOperations = true)]
    [MenuEntry("File, Scripting", Priority = 100.02f)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentScriptFilesGui2 : RecentScriptFilesGui
    {
        public RecentScriptFilesGui2()
        {
            SetIndex(2);
        }
    }

    [GuiOperation("Recently Open 3", AllowNestedOperations = true)]
    [MenuEntry("File, Scripting", Priority = 100.03f)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentScriptFilesGui3 : RecentScriptFilesGui
    {
        public RecentScriptFilesGui3()
        {
            SetIndex(3);
        }
    }

    [GuiOperation("Recently Open 4", AllowNestedOperations = true)]
    [MenuEntry("File, Scripting", Priority = 100.04f)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentScriptFilesGui4 : RecentScriptFilesGui
    {
        public RecentScriptFilesGui4()
        {
            SetIndex(4);
        }
    }

    [GuiOperation("Recently Open 5", AllowNestedOperations = true)]
    [MenuEntry("File, Scripting", Priority = 100.05f)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentScriptFilesGui5 : RecentScriptFilesGui
    {
        public RecentScriptFilesGui5()
        {
            SetIndex(5);
        }
    }

    [GuiOperation("Recently Open 6", AllowNestedOperations = true)]
    [MenuEntry("File, Scripting", Priority = 100.06f)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentScriptFilesGui6 : RecentScriptFilesGui
    {
        public RecentScriptFilesGui6()
        {
            SetIndex(6);
        }
    }

    [GuiOperation("Recently Open 7", AllowNestedOperations = true)]
    [MenuEntry("File, Scripting", Priority = 100.07f)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentScriptFilesGui7 : RecentScriptFilesGui
    {
        public RecentScriptFilesGui7()
        {
            SetIndex(7);
        }
    }

    [GuiOperation("Recently Open 8", AllowNestedOperations = true)]
    [MenuEntry("File, Scripting", Priority = 100.08f)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentScriptFilesGui8 : RecentScriptFilesGui
    {
        public RecentScriptFilesGui8()
        {
            SetIndex(8);
        }
    }

    [GuiOperation("Recently Open 9", AllowNestedOperations = true)]
    [MenuEntry("File, Scripting", Priority = 100.09f)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentScriptFilesGui9 : RecentScriptFilesGui
    {
        public RecentScriptFilesGui9()
        {
            SetIndex(9);
        }
    }
    
    /// <summary>
    /// 100.10f is the same float as 100.1. It still falls between 100.09 and 100.11, so slot 10
    /// keeps its place in the order.
    /// </summary>
    [GuiOperation("Recently Open 10", AllowNestedOperations = true)]
    [MenuEntry("File, Scripting", Priority = 100.10f)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentScriptFilesGui10 : RecentScriptFilesGui
    {
        public RecentScriptFilesGui10()
        {
            SetIndex(10);
        }
    }
    
    [GuiOperation("Recently Open 11", AllowNestedOperations = true)]
    [MenuEntry("File, Scripting", Priority = 100.11f)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentScriptFilesGui11 : RecentScriptFilesGui
    {
        public RecentScriptFilesGui11()
        {
            SetIndex(11);
        }
    }
    
    [GuiOperation("Recently Open 12", AllowNestedOperations = true)]
    [MenuEntry("File, Scripting", Priority = 100.12f)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentScriptFilesGui12 : RecentScriptFilesGui
    {
        public RecentScriptFilesGui12()
        {
            SetIndex(12);
        }
    }
    
    [GuiOperation("Recently Open 13", AllowNestedOperations = true)]
    [MenuEntry("File, Scripting", Priority = 100.13f)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentScriptFilesGui13 : RecentScriptFilesGui
    {
        public RecentScriptFilesGui13()
        {
            SetIndex(13);
        }
    }
    
    [GuiOperation("Recently Open 14", AllowNestedOperations = true)]
    [MenuEntry("File, Scripting", Priority = 100.14f)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentScriptFilesGui14 : RecentScriptFilesGui
    {
        public RecentScriptFilesGui14()
        {
            SetIndex(14);
        }
    }
    
    [GuiOperation("Recently Open 15", AllowNestedOperations = true)]
    [MenuEntry("File, Scripting", Priority = 100.15f)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentScriptFilesGui15 : RecentScriptFilesGui
    {
        public RecentScriptFilesGui15()
        {
            SetIndex(15);
        }
    }
    
    [GuiOperation("Recently Open 16", AllowNestedOperations = true)]
    [MenuEntry("File, Scripting", Priority = 100.16f)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentScriptFilesGui16 : RecentScriptFilesGui
    {
        public RecentScriptFilesGui16()
        {
            SetIndex(16);
        }
    }
    
    [GuiOperation("Recently Open 17", AllowNestedOperations = true)]
    [MenuEntry("File, Scripting", Priority = 100.17f)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentScriptFilesGui17 : RecentScriptFilesGui
    {
        public RecentScriptFilesGui17()
        {
            SetIndex(17);
        }
    }
    
    [GuiOperation("Recently Open 18", AllowNestedOperations = true)]
    [MenuEntry("File, Scripting", Priority = 100.18f)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentScriptFilesGui18 : RecentScriptFilesGui
    {
        public RecentScriptFilesGui18()
        {
            SetIndex(18);
        }
    }
    
    [GuiOperation("Recently Open 19", AllowNestedOperations = true)]
    [MenuEntry("File, Scripting", Priority = 100.19f)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentScriptFilesGui19 : RecentScriptFilesGui
    {
        public RecentScriptFilesGui19()
        {
            SetIndex(19);
        }
    }
    
    /// <summary>
    /// The twenty subclasses differ only in slot number, operation name and menu priority. Adding a
    /// slot means a new subclass with the next index and the next priority step.
    /// </summary>
    [GuiOperation("Recently Open 20", AllowNestedOperations = true)]
    [MenuEntry("File, Scripting", Priority = 100.20f)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentScriptFilesGui20 : RecentScriptFilesGui
    {
        public RecentScriptFilesGui20()
        {
            SetIndex(20);
        }
    }
}
