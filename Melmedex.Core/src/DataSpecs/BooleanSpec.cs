namespace Melmedex.Core.DataSpecs
{
    public class BooleanSpec : GenericDataSpec<bool>
    {
        /// <summary>The labels for false and true when shown as a drop-down; null for the plain words.</summary>
        public string[] OptionLabels { get; set; }

        public new bool Default
        {
            get { return (bool?)base.Default ?? false; }
            set { base.Default = value; }
        }
    }
}
