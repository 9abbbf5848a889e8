/*
 * Custom control surface. Callers choose its layout engine, a mnemonic character and whether Tab
 * counts as an input key. Its callback is asked for a preferred size and is told when the mnemonic
 * is triggered.
 */
using System;

namespace Melmedex.UI.Toolkit.Interfaces
{
	public interface IUserControl : IControl
	{
		bool IsTabAnInputKey { get; set; }
		void SetCallbackObject ( IUserControlCallback obj );
		void SetLayout ( ILayoutEngine layoutEngine );
		void SetMnemonic(char charCode);
	}

	public interface IUserControlCallback : IControlCallback
	{
		void OnPreferredSizeRequested ( PreferredSizeRequestEventArgs args );
		void OnMnemonicTriggered ( EventArgs args );
	}
}
