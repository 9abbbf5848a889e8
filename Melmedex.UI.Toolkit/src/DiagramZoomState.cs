/*
 * Zooms the diagram by vertical dragging with the left button. It compares each move's
 * screen-level GlobalLocation Y with the last tracked Y. Moving up calls ZoomIn(1d) once, moving
 * down calls ZoomOut(1d) once, and no vertical change does nothing. The last tracked point is
 * refreshed on every such move.
 */
using System;

namespace Melmedex.UI.Toolkit
{
    using Drawing;
    using Collections;

    internal class DiagramZoomState : DiagramControlState
    {
        private PointF _globaltPtLastTrackedMouseLocation;
        
        public DiagramZoomState(Diagram owner) : base(owner)
        {
        }

        internal override void OnMouseDown(WorldMouseEventArgs args)
        {
            _globaltPtLastTrackedMouseLocation = args.GlobalLocation;
            base.OnMouseDown(args);
        }

        internal override void OnMouseMove(WorldMouseEventArgs args)
        {
            if ((args.Button & MouseButton.MouseButton1) != 0)
            {
                // Positive when the pointer moved up. For example, last Y 200 and current Y 195
                // give 5, so the view zooms in one step whatever the distance.
                Single globalDeltaY = _globaltPtLastTrackedMouseLocation.Y - args.GlobalLocation.Y;

                if (globalDeltaY > 0)
                {
                    _owner.ZoomIn(1d);
                }
                else if (globalDeltaY < 0)
                {
                    _owner.ZoomOut(1d);
                }

                _globaltPtLastTrackedMouseLocation = args.GlobalLocation;
            }
            
            base.OnMouseMove(args);
        }
    }
}
