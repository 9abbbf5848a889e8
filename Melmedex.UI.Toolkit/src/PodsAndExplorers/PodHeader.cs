namespace Melmedex.UI.Toolkit.PodsAndExplorers
{
    /// <summary>An internal class used to represent the header bar displayed along the top of a Pod.</summary>
    internal class PodHeader : PodExplorerHeaderBase
    {
        #region Member Variables

        private Pod                     _parentPod;

        #endregion  

        #region Constructor, destructor, and finalizer

        internal PodHeader(Pod parentPod) : base(parentPod)
        {
            _parentPod = parentPod;
        }        

        #endregion

        #region Internal members

        internal override int HeaderHeight
        {
            // Fixed 20 pixels, unlike the explorer header, which follows its toolbar.
            get { return 20; }
        }        

        #endregion
    }
}
