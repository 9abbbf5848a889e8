/*
 * Zooms a ScrollableControl by vertical left-button dragging. Mouse down records the screen-level
 * GlobalLocation. Each later move with the left button held compares its Y with the last tracked
 * Y. Upward movement calls ZoomIn(1d), downward calls ZoomOut(1d), and equal Y does nothing. The
 * tracked point then advances, so each qualifying move zooms at most one step.
 */
using System;

namespace Melmedex.UI.Toolkit
{
    using Drawing;
    using Collections;

    internal class ScrollableControlZoomState: ScrollableControlControlState
    {
        private PointF _globaltPtLastTrackedMouseLocation;
        
        public ScrollableControlZoomState(ScrollableControl owner) : base(owner)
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
                // For example, a last Y of 300 and a current Y of 310 give -10, so ZoomOut runs
                // once.
                Single globalDeltaY = _globaltPtLastTrackedMouseLocation.Y - args.GlobalLocation.Y;

                if (globalDeltaY > 0)
                {
                    _owner.ZoomIn(1d);
                }
                else if (globalDeltaY < 0)
                {
                    _owner.ZoomOut(1d);
                }

                // Updated even when Y is unchanged, so the next comparison is against this move
                // rather than the original press.
                _globaltPtLastTrackedMouseLocation = args.GlobalLocation;
            }
            
            base.OnMouseMove(args);
        }
    }
}
