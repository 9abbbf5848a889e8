/*
 * Holds the two endpoints of a straight line segment as floating-point points and does no geometry
 * of its own.
 */
namespace Melmedex.UI.Toolkit.Drawing
{
    /// <summary>
    /// Being a struct, assigning a StraightLineF copies both points, so changing one copy's
    /// endpoints leaves the other unchanged. A default instance has both points at the default
    /// PointF.
    /// </summary>
    public struct StraightLineF
    {
        public StraightLineF(PointF startPoint, PointF endPoint)
        {
            _startPt = startPoint;
            _endPt = endPoint;
        }

        public PointF StartPoint
        {
            get
            {
                return _startPt;
            }

            set
            {
                _startPt = value;
            }
        }

        public PointF EndPoint
        {
            get
            {
                return _endPt;
            }

            set
            {
                _endPt = value;
            }
        }

        private PointF _startPt;
        private PointF _endPt;
    }
}
