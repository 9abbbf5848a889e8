/*
 * How a run ended: no error, an error, or cancellation.
 */
namespace Melmedex.Core.Commands
{
    public enum CommandCompletionReason
    {
        Success,
        Failure,
        Cancelled
    }
}
