/*
 * Reads straight from the project's message storage, under that storage's lock, instead of
 * invoking a command.
 */
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;

namespace Melmedex.Core.Messaging
{
    /// <summary>The project's stored messages, oldest first.</summary>
    public static class GetMessagesQuery
    {
        public static DataReferenceSet InvokeAndWait(IQueryContext context)
        {
            return context.Project.MessageStorage.GetMessages();
        }
    }
}
