using Melmedex.Core.Commands;
using Melmedex.Core.Events;
using Melmedex.Core.Locale;
using Melmedex.Core.FileManagement;
using Melmedex.UI.Attributes;
using Melmedex.UI.Dialogs;
using Melmedex.UI.Standard;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// Recently Used Project file window section header operation 3
    /// </summary>
    [GuiOperation("Recent project 3", AllowNestedOperations = true)]
    [MenuEntry("File", Priority = 1000.03f)]
    [State(OpClass.Close)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentProject3Operation : RecentProjectBaseOperation
    {
        /// <summary>
        /// Operation ctor.
        /// </summary>
        public RecentProject3Operation()
        {
            // Index 3 selects the third entry of the recent project list; the slot number, the
            // operation name and the priority suffix .03 must stay in step.
            SetIndex(3);
        }
    }

    /// <summary>
    /// Recently Used Project file window section header operation 4
    /// </summary>
    [GuiOperation("Recent project 4", AllowNestedOperations = true)]
    [MenuEntry("File", Priority = 1000.04f)]
    [State(OpClass.Close)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentProject4Operation : RecentProjectBaseOperation
    {
        /// <summary>
        /// Operation ctor.
        /// </summary>
        public RecentProject4Operation()
        {
            // Index 4 picks the fourth recent project; priority 1000.04 keeps it directly after
            // slot 3 in the File menu.
            SetIndex(4);
        }
    }

    /// <summary>
    /// Recently Used Project file window section header operation 5
    /// </summary>
    [GuiOperation("Recent project 5", AllowNestedOperations = true)]
    [MenuEntry("File", Priority = 1000.05f)]
    [State(OpClass.Close)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentProject5Operation : RecentProjectBaseOperation
    {
        /// <summary>
        /// Operation ctor.
        /// </summary>
        public RecentProject5Operation()
        {
            // Index 5 picks the fifth recent project; the priority suffix .05 sets its menu
            // position.
            SetIndex(5);
        }
    }

    /// <summary>
    /// Recently Used Project file window section header operation 6
    /// </summary>
    [GuiOperation("Recent project 6", AllowNestedOperations = true)]
    [MenuEntry("File", Priority = 1000.06f)]
    [State(OpClass.Close)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentProject6Operation : RecentProjectBaseOperation
    {
        /// <summary>
        /// Operation ctor.
        /// </summary>
        public RecentProject6Operation()
        {
            // Index 6 picks the sixth recent project; the priority suffix .06 keeps menu order
            // equal to list order.
            SetIndex(6);
        }
    }

    /// <summary>
    /// Recently Used Project file window section header operation 7
    /// </summary>
    [GuiOperation("Recent project 7", AllowNestedOperations = true)]
    [MenuEntry("File", Priority = 1000.07f)]
    [State(OpClass.Close)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentProject7Operation : RecentProjectBaseOperation
    {
        /// <summary>
        /// Operation ctor.
        /// </summary>
        public RecentProject7Operation()
        {
            // Index 7 picks the seventh recent project; the priority suffix .07 keeps the menu
            // order.
            SetIndex(7);
        }
    }

    /// <summary>
    /// Recently Used Project file window section header operation 8
    /// </summary>
    [GuiOperation("Recent project 8", AllowNestedOperations = true)]
    [MenuEntry("File", Priority = 1000.08f)]
    [State(OpClass.Close)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentProject8Operation : RecentProjectBaseOperation
    {
        /// <summary>
        /// Operation ctor.
        /// </summary>
        public RecentProject8Operation()
        {
            // Index 8 picks the eighth recent project; the priority suffix .08 keeps the menu
            // order.
            SetIndex(8);
        }
    }

    /// <summary>
    /// Recently Used Project file window section header operation 9
    /// </summary>
    [GuiOperation("Recent project 9", AllowNestedOperations = true)]
    [MenuEntry("File", Priority = 1000.09f)]
    [State(OpClass.Close)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentProject9Operation : RecentProjectBaseOperation
    {
        /// <summary>
        /// Operation ctor.
        /// </summary>
        public RecentProject9Operation()
        {
            // Index 9 picks the ninth recent project; the priority suffix .09 keeps the menu
            // order.
            SetIndex(9);
        }
    }
    
    /// <summary>
    /// Recently Used Project file window section header operation 10
    /// </summary>
    [GuiOperation("Recent project 10", AllowNestedOperations = true)]
    [MenuEntry("File", Priority = 1000.10f)]
    [State(OpClass.Close)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentProject10Operation : RecentProjectBaseOperation
    {
        /// <summary>
        /// Operation ctor.
        /// </summary>
        public RecentProject10Operation()
        {
            // Index 10 picks the tenth recent project. Its priority is written 1000.10 so it sorts
            // after 1000.09, not next to 1000.01.
            SetIndex(10);
        }
    }
    
    /// <summary>
    /// Recently Used Project file window section header operation 11
    /// </summary>
    [GuiOperation("Recent project 11", AllowNestedOperations = true)]
    [MenuEntry("File", Priority = 1000.11f)]
    [State(OpClass.Close)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentProject11Operation : RecentProjectBaseOperation
    {
        /// <summary>
        /// Operation ctor.
        /// </summary>
        public RecentProject11Operation()
        {
            // Index 11 picks the eleventh recent project; priority 1000.11 sorts after 1000.10.
            SetIndex(11);
        }
    }
    
    /// <summary>
    /// Recently Used Project file window section header operation 12
    /// </summary>
    [GuiOperation("Recent project 12", AllowNestedOperations = true)]
    [MenuEntry("File", Priority = 1000.12f)]
    [State(OpClass.Close)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentProject12Operation : RecentProjectBaseOperation
    {
        /// <summary>
        /// Operation ctor.
        /// </summary>
        public RecentProject12Operation()
        {
            // Index 12 picks the twelfth recent project; the priority suffix .12 keeps the menu
            // order.
            SetIndex(12);
        }
    }
    
    /// <summary>
    /// Recently Used Project file window section header operation 13
    /// </summary>
    [GuiOperation("Recent project 13", AllowNestedOperations = true)]
    [MenuEntry("File", Priority = 1000.13f)]
    [State(OpClass.Close)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentProject13Operation : RecentProjectBaseOperation
    {
        /// <summary>
        /// Operation ctor.
        /// </summary>
        public RecentProject13Operation()
        {
            // Index 13 picks the thirteenth recent project; the priority suffix .13 keeps the menu
            // order.
            SetIndex(13);
        }
    }
    
    /// <summary>
    /// Recently Used Project file window section header operation 14
    /// </summary>
    [GuiOperation("Recent project 14", AllowNestedOperations = true)]
    [MenuEntry("File", Priority = 1000.14f)]
    [State(OpClass.Close)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentProject14Operation : RecentProjectBaseOperation
    {
        /// <summary>
        /// Operation ctor.
        /// </summary>
        public RecentProject14Operation()
        {
            // Index 14 picks the fourteenth recent project; the priority suffix .14 keeps the menu
            // order.
            SetIndex(14);
        }
    }
    
    /// <summary>
    /// Recently Used Project file window section header operation 15
    /// </summary>
    [GuiOperation("Recent project 15", AllowNestedOperations = true)]
    [MenuEntry("File", Priority = 1000.15f)]
    [State(OpClass.Close)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentProject15Operation : RecentProjectBaseOperation
    {
        /// <summary>
        /// Operation ctor.
        /// </summary>
        public RecentProject15Operation()
        {
            // Index 15 picks the fifteenth recent project; the priority suffix .15 keeps the menu
            // order.
            SetIndex(15);
        }
    }
    
    /// <summary>
    /// Recently Used Project file window section header operation 16
    /// </summary>
    [GuiOperation("Recent project 16", AllowNestedOperations = true)]
    [MenuEntry("File", Priority = 1000.16f)]
    [State(OpClass.Close)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentProject16Operation : RecentProjectBaseOperation
    {
        /// <summary>
        /// Operation ctor.
        /// </summary>
        public RecentProject16Operation()
        {
            // Index 16 picks the sixteenth recent project; the priority suffix .16 keeps the menu
            // order.
            SetIndex(16);
        }
    }
    
    /// <summary>
    /// Recently Used Project file window section header operation 17
    /// </summary>
    [GuiOperation("Recent project 17", AllowNestedOperations = true)]
    [MenuEntry("File", Priority = 1000.17f)]
    [State(OpClass.Close)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentProject17Operation : RecentProjectBaseOperation
    {
        /// <summary>
        /// Operation ctor.
        /// </summary>
        public RecentProject17Operation()
        {
            // Index 17 picks the seventeenth recent project; the priority suffix .17 keeps the
            // menu order.
            SetIndex(17);
        }
    }
    
    /// <summary>
    /// Recently Used Project file window section header operation 18
    /// </summary>
    [GuiOperation("Recent project 18", AllowNestedOperations = true)]
    [MenuEntry("File", Priority = 1000.18f)]
    [State(OpClass.Close)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentProject18Operation : RecentProjectBaseOperation
    {
        /// <summary>
        /// Operation ctor.
        /// </summary>
        public RecentProject18Operation()
        {
            // Index 18 picks the eighteenth recent project; the priority suffix .18 keeps the menu
            // order.
            SetIndex(18);
        }
    }
    
    /// <summary>
    /// Recently Used Project file window section header operation 19
    /// </summary>
    [GuiOperation("Recent project 19", AllowNestedOperations = true)]
    [MenuEntry("File", Priority = 1000.19f)]
    [State(OpClass.Close)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentProject19Operation : RecentProjectBaseOperation
    {
        /// <summary>
        /// Operation ctor.
        /// </summary>
        public RecentProject19Operation()
        {
            // Index 19 picks the nineteenth recent project; the priority suffix .19 keeps the menu
            // order.
            SetIndex(19);
        }
    }
    
    /// <summary>
    /// Recently Used Project file window section header operation 20
    /// </summary>
    [GuiOperation("Recent project 20", AllowNestedOperations = true)]
    [MenuEntry("File", Priority = 1000.20f)]
    [State(OpClass.Close)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentProject20Operation : RecentProjectBaseOperation
    {
        /// <summary>
        /// Operation ctor.
        /// </summary>
        public RecentProject20Operation()
        {
            // Index 20 is the last slot, so at most twenty recent projects can show. A
            // twenty-first needs a new class, with a priority that still sorts after 1000.20.
            SetIndex(20);
        }
    }
}
