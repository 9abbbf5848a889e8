using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit {
	
	//--------------------------------------------------
	
	public class Panel : ScrollableControl {
		
		/// <summary>
		/// Adds nothing to ScrollableControl.
		/// </summary>
		public Panel() {
		}
	}
}
