using Melmedex.Core.DataSpecs;
using Melmedex.Core.DataModel;
using System.Collections.Generic;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Utilities;
using Melmedex.Core.Expressions;

namespace Melmedex.UI.Views.Property
{
	/// <summary>Control node that exists in the control tree to group other <see cref="PropertyControlNode"/> instances together.</summary>
	/// <remarks>This node is not itself associated with a <see cref="BasePropertyRecord"/>, so it does not display any UI of its own. It has
	/// persistent location information, though. This location is used by other child <see cref="PropertyControlNode"/> instances to calculate
	/// their own <see cref="BasePropertyRecord.RelativeDbPath"/>.</remarks>
	class GroupControlNode : ControlNode
	{
	    private PropertyRecord record;
	    private string absoluteDbPath;

        /// <summary>
        /// Without an explicit path the group takes the root's absolute path.
        /// </summary>
        internal GroupControlNode(RootControlNode rootNode) : this(rootNode, rootNode.AbsoluteDbPath)
        {      
        }

	    internal GroupControlNode(RootControlNode rootNode, string absoluteDbPath) : base(rootNode)
		{
	        this.absoluteDbPath = absoluteDbPath;
			// Placeholder label that makes a group whose label was never set easy to spot in the
			// panel.
			this.Label = "------ No Label Set -------";
		}

		internal override IEnumerable<PropertyRecord> PropertyRecords
		{
			get
			{
	            // A group node yields no record of its own; otherwise the lazily created record is
	            // synchronised before it is yielded, then the core records follow.
	            if (!this.IsGroup)
	            {
	                this.SynchronisePropertyRecord(PropertyRecord);
	                yield return PropertyRecord;
	            }

				foreach (PropertyRecord record in this.CorePropertyRecords)
				{
					yield return record;
				}
			}
		}

	    public override PropertyRecord PropertyRecord
	    {
	        get
	        {
	            // The property record is lazily created in reponse to a request for it
	            if (record == null)
	            {
	                // Created once and cached, so every later read returns the same record
	                // instance.
	                record = this.RootControlNode.CreateIntermediatePropertyRecord();
	            }

	            return record;
	        }
	    }

        protected override DataSpec OriginalPropertySpec
        {
            // A fresh empty StructSpec on each read; groups carry no property spec of their own.
            get { return new StructSpec();  }
        }

        protected override ControlNode MakeCopy(RootControlNode newTargetRoot)
        {
            // The copy keeps the stored path, not the new root's path, and starts without a record
            // so it builds its own on first use.
            return new GroupControlNode(newTargetRoot, absoluteDbPath);
        }
        
        internal override string AbsoluteDbPath
        {
            get
            {
                return absoluteDbPath;
            }
        }
	}
}
