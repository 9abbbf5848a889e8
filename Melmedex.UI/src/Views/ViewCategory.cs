using System;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// Defines view categories for the purpose of locating a view, especially in the context of which
    /// container to place it in, etc.
    /// Numbers from 000-099 are reserved for view categories supplied by this assembly.
    /// Numbers greater than 100 are reserved for categories defined by customers.   
    /// </summary>
    public enum ViewCategory
    {
        // view categories that are supported internally in this assembly
        Details = 000,
        /// <summary>
        /// Values up to 099 belong to this assembly; changing them moves where existing views are
        /// placed.
        /// </summary>
        Project = 001,
        Data = 002,
        Visualization = 003,
        Console = 004,
        Palette = 005,
        TabularData = 006,
        ChartData = 007,
        Other = 008,
        Development = 009,
        SidebarHelp = 010,
        SceneGraph = 011,
        Geometry = 012,
        
        // view categories that the customer will need to supply via extensions
        CustomerBeforeData = 101,
        CustomerAfterDetail = 102,
        CustomerBeforeTabularData = 103,
        CustomerAfterChart = 104,

        /// <summary>
        /// Placement values outside both ranges; they are not in ascending order, so do not compare
        /// them by size.
        /// </summary>
        TabContext = 200,
        Navigator = 300,
        Floating = 210,
        /// <summary>
        /// 1000 marks a view with no category.
        /// </summary>
        None = 1000
    }
}
