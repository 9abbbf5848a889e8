using System.Linq;
using Melmedex.Core.Events;

namespace Melmedex.Core.DataModel.ProjectSystem
{
    /// <summary>Recognises the events after which the open project's data is another's.</summary>
    public static class ProjectReplaceEventFilter
    {
        private static readonly string[] _names = { "ProjectReplaced", "ProjectUnarchived", "ProjectReverted", "ProjectRecovered", "ProjectImported" };

        /// <summary>A project replaced, unarchived, reverted, recovered or imported; an import merged into the open project does not count.</summary>
        public static bool MatchProjectReplacedIncludingImportExcludingMerge(IEvent eventInfo) =>
            eventInfo.Topic == "Project" && _names.Contains(eventInfo.Name) && !true.Equals(eventInfo.GetData("Merge"));
    }
}
