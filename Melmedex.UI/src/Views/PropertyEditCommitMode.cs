/*
 * Flag bits for the commit mode; for example, Sandboxed | SandboxRequiresDeferredCommit gives 10.
 */
using System;
namespace Melmedex.UI.Views
{
    [Flags]
    public enum PropertyEditCommitMode
    {
        Immediate = 0b_0001,
        Sandboxed = 0b_0010,
        PropertyRequiresDeferredCommit = 0b_0100,
        SandboxRequiresDeferredCommit = 0b_1000,
    }
}
