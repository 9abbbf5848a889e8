using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Melmedex.UI.Toolkit {


	public class OSWindowManager {
		

		private static Dictionary<int, EventDelegate> _processDict = new Dictionary<int, EventDelegate>();

		// Flags defining how to show the window we are trying to bring to the foreground.
        private enum WindowShowStyle : uint
        {
            /// <summary>Hides the window and activates another window.</summary>
            /// <remarks>See SW_HIDE</remarks>
            Hide = 0,
            /// <summary>Activates and displays a window. If the window is minimized or 
            /// maximized, the system restores it to its original size and position.
            /// An application should specify this flag when displaying the window 
            /// for the first time.</summary>
            /// <remarks>See SW_SHOWNORMAL</remarks>
            ShowNormal = 1,
            /// <summary>Activates the window and displays it as a minimized window.</summary>
            /// <remarks>See SW_SHOWMINIMIZED</remarks>
            ShowMinimized = 2,
            /// <summary>Activates the window and displays it as a maximized window.</summary>
            /// <remarks>See SW_SHOWMAXIMIZED</remarks>
            ShowMaximized = 3,
            /// <summary>Maximizes the specified window.</summary>
            /// <remarks>See SW_MAXIMIZE</remarks>
            Maximize = 3,
            /// <summary>Displays a window in its most recent size and position. 
            /// This value is similar to <see cref="Win32.ShowWindowCommands.ShowNormal"/>, 
            /// except the window is not activated.</summary>
            /// <remarks>See SW_SHOWNOACTIVATE</remarks>
            ShowNormalNoActivate = 4,
            /// <summary>Activates the window and displays it in its current size and position. </summary>
            /// <remarks>See SW_SHOW</remarks>
            Show = 5,
            /// <summary>Minimizes the specified window and activates the next top-level 
            /// window in the Z order.</summary>
            /// <remarks>See SW_MINIMIZE</remarks>
            Minimize = 6,
            /// <summary>Displays the window as a minimized window. This value is 
            /// similar to <see cref="Win32.ShowWindowCommands.ShowMinimized"/>, 
            /// except the window is not activated.</summary>
            /// <remarks>See SW_SHOWMINNOACTIVE</remarks>
            ShowMinNoActivate = 7,
            /// <summary>Displays the window in its current size and position. This value is 
            /// similar to <see cref="Win32.ShowWindowCommands.Show"/>, except the 
            /// window is not activated.</summary>
            /// <remarks>See SW_SHOWNA</remarks>
            ShowNoActivate = 8,
            /// <summary>Activates and displays the window. If the window is minimized or 
            /// maximized, the system restores it to its original size and position. 
            /// An application should specify this flag when restoring a minimized window.</summary>
            /// <remarks>See SW_RESTORE</remarks>
            Restore = 9,
            /// <summary>Sets the show state based on the SW_* value specified in the 
            /// STARTUPINFO structure passed to the CreateProcess function by the program 
            /// that started the application.</summary>
            /// <remarks>See SW_SHOWDEFAULT</remarks>
            ShowDefault = 10,
            /// <summary>Windows 2000/XP: Minimizes a window, even if the thread 
            /// that owns the window is not responding. This flag should only be 
            /// used when minimizing windows from a different thread.</summary>
            /// <remarks>See SW_FORCEMINIMIZE</remarks>
            ForceMinimized = 11
        }

		private static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);
        private static readonly IntPtr HWND_NOTOPMOST = new IntPtr(-2);
        private static readonly IntPtr HWND_TOP = new IntPtr(0);
        private static readonly IntPtr HWND_BOTTOM = new IntPtr(1);

		private const UInt32 SWP_NOSIZE = 0x0001;
		private const UInt32 SWP_NOMOVE = 0x0002;
		private const UInt32 SWP_NOZORDER = 0x0004;
		private const UInt32 SWP_NOREDRAW = 0x0008;
		private const UInt32 SWP_NOACTIVATE = 0x0010;
		private const UInt32 SWP_FRAMECHANGED = 0x0020;
		private const UInt32 SWP_SHOWWINDOW = 0x0040;
		private const UInt32 SWP_HIDEWINDOW = 0x0080;
		private const UInt32 SWP_NOCOPYBITS = 0x0100;
		private const UInt32 SWP_NOOWNERZORDER = 0x0200;
		private const UInt32 SWP_NOSENDCHANGING = 0x0400;

		public static void MaximizeProcesses(List<Process> plist) {
			foreach (Process p in plist) {
				GlobalAPI.MaximizeWindow(GlobalAPI.FindMainWindowHandle(p));
			}
		}
		
		public static void MinimizeProcesses(List<Process> plist) {
			foreach (Process p in plist) {
				GlobalAPI.MinimizeWindow(GlobalAPI.FindMainWindowHandle(p));
			}
		}
		
		public static void CloseProcesses(List<Process> plist) {
			foreach (Process p in plist) {
				GlobalAPI.CloseWindow(GlobalAPI.FindMainWindowHandle(p));
			}
		}
		
		public static void RestoreProcesses(List<Process> plist) {
			foreach (Process p in plist) {
				GlobalAPI.RestoreWindow(GlobalAPI.FindMainWindowHandle(p));
			}
		}
		
		public static void TileProcesses(List<Process> plist, Drawing.Rectangle screenBounds,
			                             bool horizontal) {
			int count = plist.Count;
			int winSize;
			
			// winSize becomes the smallest n with n * n >= count, e.g. 5 processes give 3.
			for (winSize = 1; winSize * winSize < count; winSize++) {
				;
			}
			
			int[] innerCount = new int[winSize];
			
			for (int i = 0; i < winSize; i++) {
				innerCount[i] = winSize;
			}
			
			int total = winSize * winSize;
			// Removes one slot per row from the last row upwards until slots equal the process
			// count; 5 processes in a 3 x 3 grid end as rows of 1, 2 and 2.
			while (total > count) {
				for (int i = winSize - 1; i >= 0; i--) {
					if (total > count) {
						innerCount[i]--;
						total--;
					}
				}
			}
			
			Drawing.Rectangle[][] rects = new Drawing.Rectangle[winSize][];
			
			for (int i = 0; i < winSize; i++) {
				rects[i] = new Drawing.Rectangle[innerCount[i]];
			}
			
			int processIndex = 0;
			
			// Rows are filled in order, so processes map to slots row by row.
			for (int i = 0; i < winSize; i++) {
				for (int j = 0; j < rects[i].Length; j++) {
					// Restoring first lets maximized or minimized windows accept the new bounds.
					GlobalAPI.RestoreWindow(GlobalAPI.FindMainWindowHandle(plist[processIndex]));
					// Horizontal lays rows top to bottom with cells side by side; otherwise the
					// same grid is transposed into columns.
					if (horizontal) {
						GlobalAPI.SetWindowBounds(GlobalAPI.FindMainWindowHandle(plist[processIndex]),
						                          screenBounds.X + j * screenBounds.Width / rects[i].Length,
						                          screenBounds.Y + i * screenBounds.Height / winSize,
						                          screenBounds.Width / rects[i].Length,
						                          screenBounds.Height / winSize);
					} else {
						GlobalAPI.SetWindowBounds(GlobalAPI.FindMainWindowHandle(plist[processIndex]),
						                          screenBounds.X + i * screenBounds.Width / winSize,
						                          screenBounds.Y + j * screenBounds.Height / rects[i].Length,
						                          screenBounds.Width / winSize,
						                          screenBounds.Height / rects[i].Length);
					}
					processIndex++;
				}
			}
		}
		
		public void KillProcesses(List<Process> plist) {
			foreach (Process p in plist) {
				if (!p.HasExited) {
					p.Kill();
				}
			}
		}

		public void SetWindowSize(Process p, Drawing.Rectangle rect) {
			GlobalAPI.SetWindowBounds(GlobalAPI.FindMainWindowHandle(p), rect.X, rect.Y, rect.Width, rect.Height);
		}

		internal static List<Process> Processes {
			get {
				return _processes;
			}
		}

		private static List<Process> _processes = new List<Process>();
		
		internal static void RegisterWindow(Process process, EventDelegate handler) {
			try {
				// Dead processes are pruned first so a reused process id is not taken as already
				// registered.
				CheckAndRemoveDeadProcesses();
				if (process == null) {
					return;
				}
				if (handler == null) {
					return;
				}
				int processId;
				try {
					processId = process.Id;
					// Id 0 is rejected, and a process whose Id cannot be read is skipped.
					if (processId == 0) {
						return;
					}
				} catch {
					return;
				}

				if (SearchIfProcessRegisteredAlready(processId)) {
					return;
				}

				// Exited is only raised when EnableRaisingEvents is true.
				process.EnableRaisingEvents = true;
				process.Exited += process_Exited;

				RegisterProcess(process, handler);
				
				WinOsWinMgr.RegisterProcess(process);

			} catch {
			}
		}

		private static bool CheckIfMainWindowHandleExists(Process process) {
			// Polls up to 21 times, 250 ms apart, roughly five seconds, for the main window to
			// appear.
			int counter = 20;
			IntPtr processHandle = IntPtr.Zero;

			do {
				processHandle = GlobalAPI.FindMainWindowHandle(process);

				if (processHandle != IntPtr.Zero) {
					break;
				}

				System.Threading.Thread.Sleep(250);
			} while (--counter >= 0);

			if (processHandle == IntPtr.Zero) {
				return false;
			}

			return true;
		}

		private static bool SearchIfProcessRegisteredAlready(int processId) {
			foreach (Process p in _processes) {
				if (processId == p.Id) {
					return true;
				}
			}
			return false;
		}

		private static void CheckAndRemoveDeadProcesses() {
			try {
				List<Process> processesToRemove = new List<Process>();
				// A process is dropped if it has exited or if reading its state throws.
				foreach (Process p in _processes) {
					try {
						if (p.HasExited) {
							processesToRemove.Add(p);
						} else {
							p.Refresh();
						}
						// Call a property to test if process is valid.
						int id = p.Id;
					} catch {
						processesToRemove.Add(p);
					}
				}
				foreach (Process p in processesToRemove) {
					_processes.Remove(p);
				}
			} catch (Exception e) {
				Console.WriteLine("OSWindowManager Exception during process cleanup:");
				Console.WriteLine(e.Message);
				Console.WriteLine(e.StackTrace);
				return;
			}
		}

		internal static void RegisterProcess(Process process, EventDelegate handler) {
			_processes.Add(process);
			Console.WriteLine("Process dic is being accessed");

			// The keyboard hook is attached once for all processes, and not at all when the
			// environment variable is set.
			if (!isKeyHookDone && Environment.GetEnvironmentVariable("MELMEDEX_UITOOLKIT_NO_KEYBOARDHOOK") == null) {
				GlobalAPI.KeyHookEventHandler += GlobalAPI_KeyHookEventHandler;
				isKeyHookDone = true;
			}
			_processDict[process.Id] = handler;
		}

		/// <summary>
		/// The key event is accepted only when the foreground window belongs to a registered
		/// process.
		/// </summary>
		private static void GlobalAPI_KeyHookEventHandler(object sender, KeyHookEventArgs args) {
			args.Accepted = IsKnowWindow();
		}

		 private static bool IsKnowWindow()
        {
            IntPtr handle = GlobalAPI.GetForegroundWindowHandle();
            int processId = GlobalAPI.GetPidAssociatedWithWindow(handle);
            EventDelegate handler;
			// Runs the handler only when focus moves to a different window than last time, so
			// repeated keys in one window invoke it once.
			if (SearchIfProcessRegisteredAlready(processId) &&
                (handle != WinHandle) &&
                _processDict.TryGetValue(processId, out handler)) {
                 handler.DynamicInvoke(handle, null);
                 WinHandle = GlobalAPI.GetForegroundWindowHandle();
                return true;
            }
            // A later key in the same registered window is still accepted.
            return handle == WinHandle && SearchIfProcessRegisteredAlready(processId);
        }
		
		private static void process_Exited(object sender, System.EventArgs e) {
			try {
				Process process = sender as Process;
				if (process != null) {
					process.Exited -= process_Exited;
				}
			} catch {
				Console.WriteLine("Warning - exception during process exit");
			}

			CheckAndRemoveDeadProcesses();
		}

		internal static void ActivateWindow(IntPtr windowHandle) {
			if (windowHandle == IntPtr.Zero) {
				return;
			}
			GlobalAPI.BringWindowToTop(windowHandle);
		}

		internal static void Shutdown() {
			try {
				_processes.Clear();
				// Clearing the flag lets the next registration attach the hook again.
				isKeyHookDone = false;
				_processDict.Clear();
			} catch {
				
				Console.WriteLine("Warning - exception on shutdown in OSWindowManager");
			}
		}
		
		
		private static IntPtr WinHandle = IntPtr.Zero;
		
		private static bool isKeyHookDone = false;
	}


}
