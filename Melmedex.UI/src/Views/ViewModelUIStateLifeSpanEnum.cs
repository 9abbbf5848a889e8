/*
 * Lifespan flags for view model UI state: four single bits plus three combinations adding
 * Persisted (8), so SessionAndPersist is 12.
 */
using System;

namespace Melmedex.UI.Views
{
    [Flags]
    public enum ViewModelUIStateLifeSpanEnum
    {
        TabContext          = 0b_00000001,
        Workspace           = 0b_00000010,
        Session             = 0b_00000100,
        Persisted           = 0b_00001000,

        TabContextAndPersisted  =  TabContext   | Persisted,
        WorkspaceAndPersist     =  Workspace    | Persisted,
        SessionAndPersist       =  Session      | Persisted
    }
}
