using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Drawing;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;


namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// To set and get the window status.
    /// </summary>
    public class WinOsWinMgr
    {
        [DllImport("user32.dll")]
        private static extern uint SendMessage(IntPtr hWnd, uint Msg, uint wParam, uint lParam);

        [DllImport("user32.dll")]
        private static extern bool AllowSetForegroundWindow(int dwProcessId);

        /// <summary>
        /// Call this to register the current process to allow all new process
        /// for foreground window
        /// </summary>
        public static void Init()
        {
            // Registering the current process lets it bring its own windows to the top later.
            RegisterProcess(Process.GetCurrentProcess());
        }

        /// <summary>
        /// Call this to register a new process so it can be moved to top (but does
        /// not get focus)
        /// </summary>
        /// <param name="process"></param>
        public static void RegisterProcess(Process process)
        {
            // AllowSetForegroundWindow is a user32 call, so it is skipped when the configuration
            // reports Unix.
            if (ApplicationConfiguration.DefaultConfiguration.IsUnix)
            {
                return;
            }
            // This lets the given process bring its window to the front; the result is only
            // logged, and no error is raised.
            bool retVal = AllowSetForegroundWindow(process.Id);
            if (!retVal)
            {
                Console.WriteLine("WinOsWinMgr - AllowSetForegroundWindow FAILED");
                return;
            }
            Console.WriteLine("WinOsWinMgr - AllowSetForegroundWindow SUCCEEDED");
        }

        /// <summary>
        /// Maximizes each window of a list of processes
        /// </summary>
        /// <param name="plist"></param>
        public static void MaximizeProcesses(List<Process> plist)
        {
            foreach (Process newProcess in plist)
            {
                // Every process in the list is handled in list order, and the handle lookup is
                // repeated for each one.
                IntPtr hWnd = GlobalAPI.FindMainWindowHandle(newProcess);
                GlobalAPI.MaximizeWindow(hWnd);
            }
        }

        /// <summary>
        /// Minimizes each window of a list of processes
        /// </summary>
        /// <param name="plist"></param>
        public static void MinimizeProcesses(List<Process> plist)
        {
            foreach (Process newProcess in plist)
            {
                IntPtr hWnd = GlobalAPI.FindMainWindowHandle(newProcess);
                GlobalAPI.MinimizeWindow(hWnd);
            }
        }

        /// <summary>
        /// Attempts to close each window of a list of processes
        /// </summary>
        /// <param name="plist"></param>
        public static void CloseProcesses(List<Process> plist)
        {
            foreach (Process newProcess in plist)
            {
                IntPtr hWnd = GlobalAPI.FindMainWindowHandle(newProcess);
                GlobalAPI.CloseWindow(hWnd);
            }
        }

        /// <summary>
        /// Give default size ot each window of a list of processes
        /// </summary>
        /// <param name="plist"></param>
        public static void RestoreProcesses(List<Process> plist)
        {
            foreach (Process newProcess in plist)
            {
                IntPtr hWnd = GlobalAPI.FindMainWindowHandle(newProcess);
                GlobalAPI.RestoreWindow(hWnd);
            }
        }

        /// <summary>
        /// Tile and range all windows of a list of processes into desired screen bounds
        /// </summary>
        /// <param name="plist"></param>
        /// <param name="screenBounds"></param>
        public static void TileProcesses(List<Process> plist, Rectangle screenBounds, bool horizontal)
        {
            // The grid side is the smallest n with n*n >= count, e.g. 5 processes give a 3 by 3
            // grid.
            int processCount = plist.Count;
            int squareRoot = 1;

            // An empty list still yields a grid side of 1, but that row is trimmed to zero
            // windows, so nothing is moved.
            while ((squareRoot * squareRoot) < processCount)
                squareRoot++;

            // Each entry holds how many windows go in one row (or column when not horizontal).
            int[] windowsPerRow = new int[squareRoot];

            // initialize boxes with equal windows per row/column
            for (int i = 0; i < squareRoot; i++)
                windowsPerRow[i] = squareRoot;

            // determine windows split per row/column
            int cellCount = squareRoot * squareRoot;
            // Cells are removed one at a time from the last row backwards until the cell count
            // equals the process count, e.g. 5 processes give rows of 1, 2, 2 windows.
            while (cellCount > processCount)
            {
                for (int j = squareRoot - 1; j >= 0; j--)
                {
                    if (cellCount > processCount)
                    {
                        windowsPerRow[j]--;
                        cellCount--;
                    }
                }
            }

            Rectangle[][] windows = new Rectangle[squareRoot][];

            // initialize windows
            for (int i = 0; i < squareRoot; i++)
                windows[i] = new Rectangle[windowsPerRow[i]];

            int procIndex = 0;
            // fill out "windows" array with proper windows
            for (int j = 0; j < squareRoot; j++)
            {
                // procIndex runs over the processes in list order, and the row sizes add up to the
                // process count, so every process is placed exactly once.
                for (int k = 0; k < windows[j].Length; k++)
                {
                    // The window is restored first so that a maximized or minimized window will
                    // accept the new bounds.
                    GlobalAPI.RestoreWindow(GlobalAPI.FindMainWindowHandle(plist[procIndex]));
                    if (horizontal)
                    {
                        // Integer division spreads any remainder over the offsets, e.g. width 1000
                        // split 3 ways gives x offsets of 0, 333, 666 from the left edge with width 333 each.
                        GlobalAPI.SetWindowBounds(GlobalAPI.FindMainWindowHandle(plist[procIndex]),
                            screenBounds.X + (k * screenBounds.Width) / windows[j].Length, screenBounds.Y + (j * screenBounds.Height) / squareRoot, (screenBounds.Width) / windows[j].Length, (screenBounds.Height) / squareRoot);
                    }
                    else
                    {
                        GlobalAPI.SetWindowBounds(GlobalAPI.FindMainWindowHandle(plist[procIndex]),
                            screenBounds.X + (j * screenBounds.Width) / squareRoot, screenBounds.Y + (k * screenBounds.Height) / windows[j].Length, (screenBounds.Width) / squareRoot, (screenBounds.Height) / windows[j].Length);
                    }
                    procIndex++;
                }
            }
        }

        /// <summary>
        /// Attempts to kill all processes in a process list
        /// </summary>
        /// <param name="plist"></param>
        public void KillProcesses(List<Process> plist)
        {
            foreach (Process newProcess in plist)
            {
                // Checking HasExited first skips processes that have already exited on their own.
                if (!newProcess.HasExited)
                    newProcess.Kill();
            }
        }

        /// <summary>
        /// Sets size of a given windows given its process
        /// </summary>
        /// <param name="p"></param>
        /// <param name="rect"></param>
        public void SetWindowSize(Process p, Rectangle rect)
        {
            // Only the process's main window is sized, and the rectangle gives the position as
            // well as the size.
            IntPtr hWnd = GlobalAPI.FindMainWindowHandle(p);
            GlobalAPI.SetWindowBounds(hWnd, rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// Moves a window to the front.
        /// </summary>
        /// <param name="handle"></param>
        public static void BringWindowToTop(IntPtr handle)
        {
            GlobalAPI.BringWindowToTop(handle);
        }
    }
}
