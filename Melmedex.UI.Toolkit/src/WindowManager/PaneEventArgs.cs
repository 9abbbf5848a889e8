using System;

namespace Melmedex.UI.Toolkit.WindowManager
{
	public class PaneEventArgs: EventArgs
	{
        [Flags]
		public enum ChangeType
		{
            Visibility = 1, // 0 equal false & 1 equal true
            Location = 2,
            Size = 4,       // 0 equal false & 1 equal true
            /// <summary>
            /// Unknonw is 7. It sets all three basic answers but neither Closed nor NavMode.
            /// </summary>
            Unknonw = Visibility | Location | Size,
            /// <summary>
            /// Closed is 17 (16 | 1), so a Closed code also makes VisibleChanged true. The test
            /// below needs bits 16 and 1 together, so bit 16 alone reports neither Closed nor
            /// NavMode.
            /// </summary>
            Closed = 16 | 1,    // Closed Event include Visibility changed ( Hidden or Closed )
            /// <summary>
            /// NavMode is 20 (16 | 4), so it also makes SizeChanged true.
            /// </summary>
            NavMode = 16 | 4,   // NavMode Event include size changed.
            Docking = Location | Size   // a pane docked or undocked moves and takes a new size
        }
		private Pane _pane;
		private bool _visibleChanged;
		private bool _locationChanged;
		private bool _sizedChanged;
		private bool _paneClosed;
		private bool _navMode;

		internal PaneEventArgs(Pane pane, ChangeType change)
		{
			_pane = pane;
			_visibleChanged = (change & ChangeType.Visibility) == ChangeType.Visibility;
			_locationChanged = (change & ChangeType.Location) == ChangeType.Location;
			_sizedChanged = (change & ChangeType.Size) == ChangeType.Size;
			_paneClosed = (change & ChangeType.Closed) == ChangeType.Closed;
			_navMode = (change & ChangeType.NavMode) == ChangeType.NavMode;
		}

		public Pane Pane { get { return _pane; } }
		public bool VisibleChanged { get { return _visibleChanged; } }
		public bool LocationChanged { get { return _locationChanged; } }
		public bool SizeChanged { get { return _sizedChanged; } }
		public bool PaneClosed { get { return _paneClosed; } }
		public bool NavModeChanged { get { return _navMode; } }
	}
}
