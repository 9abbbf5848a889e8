using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Media;
using System.Threading;
using Melmedex.Core;
using Melmedex.Core.Shell;
using Melmedex.Core.Commands;
using Melmedex.Core.Locale;
using Melmedex.Core.Scripting;
using Melmedex.Core.DataModel;
using Melmedex.UI.Toolkit;
using Melmedex.Utilities;


namespace Melmedex.UI
{
    /// <summary>
    /// Console control that hosts the scripting engine. Script stdout and stderr both come back
    /// into this text box through OutputStream, and script stdin is served from the prompt line
    /// through InputStream.
    /// </summary>
    internal class Shell : ShellStyleTextBox, IShell
    {
        IScriptingEngine _scriptingEngine;
        string _prompt;
        OutputStream _outputStream;

        public Shell() : base()
        {
            // Any failure while wiring up the engine is written into the console itself rather
            // than thrown, so the control is still created. In that case _scriptingEngine or
            // _prompt may be left null.
            try
            {
                _scriptingEngine = ScriptingEngineFactory.GetScriptingEngine();
                _outputStream = new OutputStream(this);
                _scriptingEngine.SetStandardOutput(_outputStream);
                _scriptingEngine.SetStandardError(_outputStream);
                _scriptingEngine.SetStandardInput(new InputStream(this));
                IsTabAnInputKey = true;
                // The version banner has to be written before the first prompt, so that the prompt
                // ends up as the last text on the line where input starts.
                WriteLine(_scriptingEngine.VersionString);
                _prompt = _scriptingEngine.Prompt;
                Write(_prompt);
            }
            catch (Exception e)
            {
                WriteLine(e.ToString());
            }
        }

        public override void Dispose()
        {
            DetachFromScriptingEngine();
            base.Dispose();
        }

        /// <summary>
        /// Points the engine's streams back to the process console before dropping the reference.
        /// Otherwise the engine would keep writing into a disposed control. Calling it a second
        /// time does nothing.
        /// </summary>
        public void DetachFromScriptingEngine()
        {
            if (_scriptingEngine != null)
            {
                _scriptingEngine.SetStandardOutput(Console.OpenStandardOutput());
                _scriptingEngine.SetStandardError(Console.OpenStandardError());
                _scriptingEngine.SetStandardInput(Console.OpenStandardInput());
                _scriptingEngine = null;
            }
        }

        bool _commandRunning = false;
        internal bool CommandRunning
        {
            get
            {
                return _commandRunning;
            }
        }

        object _readLineLock = new object();

        public event ShellExitDelegate ShellExit;

        /// <summary>
        /// Blocks the calling script until the user presses Enter, while still pumping UI events so
        /// the Enter key can actually arrive. ProcessShellInput moves the status from Waiting to
        /// Ready, and this loop then moves it back to NotWaiting.
        /// </summary>
        public string ReadLine()
        {
            AppendText("");

            lock (_readLineLock)
            {
                _readLineStatus = ReadLineStatus.Waiting;
            }

            do
            {
                Melmedex.UI.Toolkit.Application.DoEvents();  // Needed for events to be handled when we're busy waiting here
                lock (_readLineLock)
                {
                    if (_readLineStatus == ReadLineStatus.Ready)
                    {
                        _readLineStatus = ReadLineStatus.NotWaiting;
                        break;
                    }
                }
                // Polls every 100 ms, so a completed line can take up to that long to be returned.
                Thread.Sleep(100);
            }
            while (true);

            return ShellInput;
        }

        public void WriteLine(string text)
        {
            Write(text + "\n");
        }

        public void Write(string text)
        {
            AppendText(text);
        }

        /// <summary>
        /// CommandRunning stays true for the whole synchronous run of the entered command,
        /// including any nested ReadLine wait.
        /// </summary>
        protected override void OnEnterKeyPressed(Melmedex.UI.Toolkit.EventArgs args)
        {
            _commandRunning = true;
            base.OnEnterKeyPressed(args);
            ProcessShellInput();
            _commandRunning = false;
        }

        enum ReadLineStatus { NotWaiting, Waiting, Ready };
        ReadLineStatus _readLineStatus = ReadLineStatus.NotWaiting;
        TabCompletionMatches _tabCompletionMatches = null; // Keeps track of tab-completion hits, so successive tabs cycle through them.
        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // The first Tab builds the match list. Later Tabs reuse that list and cycle
                // through it: Shift+Tab goes backwards and plain Tab goes forwards.
                case Keys.Tab:
                    if (_tabCompletionMatches == null)
                    {
                        _tabCompletionMatches = TabCompletionMatches.FindMatches(_scriptingEngine, ShellInput);
                        // With no matches the list is kept but empty. Further Tabs stay silent
                        // until some other key resets it.
                        if (_tabCompletionMatches.Count == 0)
                        {
                            SystemSounds.Beep.Play();
                            e.SuppressKeyPress = true;
                            break;
                        }
                    }
                    if (_tabCompletionMatches.Count > 0)
                    {
                        string match;
                        if (e.Modifiers == Keys.Shift)
                            match = _tabCompletionMatches.GetPrevious();
                        else
                            match = _tabCompletionMatches.GetNext();
                        SetInputText(_tabCompletionMatches.Root + match);
                        e.SuppressKeyPress = true;
                    }
                    break;
                // Modifier keys on their own must not reset the list, or Shift+Tab could never
                // cycle backwards.
                case Keys.ShiftKey:
                case Keys.ControlKey:
                case Keys.Menu:
                case Keys.LWin:
                case Keys.Apps:
                case Keys.Alt:
                    break;
                default:
                    // Any real edit makes the saved matches stale, so the next Tab searches again.
                    _tabCompletionMatches = null;
                    break;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Process the text in ShellInput, which should contain the full text the user has entered (or pasted in!) at the prompt.
        /// </summary>
        void ProcessShellInput()
        {
            string text = ShellInput;
            if (text == null)
                return;
            lock (_readLineLock)
            {
                // If a script is blocked in ReadLine, the line is handed to that script as its
                // input and is not run as a new command.
                if (_readLineStatus == ReadLineStatus.Waiting)
                {
                    _readLineStatus = ReadLineStatus.Ready;  // ReadLine will wake up and return ShellInput
                    return;
                }
            }

            // The user typed a command in the shell
            ExecCommand(text);
            // Refreshes the UI after every command typed at the prompt, because a script may have
            // changed project state.
            UIManager.Instance.Refresh();
        }

        delegate void WriteLineDelegate(string text);

        void ExecCommand(string text)
        {
            bool isCommandComplete = false;
            // A "!" line is treated as a system command only at the primary prompt. On a
            // continuation prompt it belongs to the unfinished script statement.
            if (_prompt == _scriptingEngine.Prompt)
            {
                text = text.TrimStart();
                if (text.StartsWith("!"))
                {
                    ProcessManager.ExecShellCommand(text.TrimStart('!'), _outputStream);
                    Write(_prompt);
                    return;  // ExecShellCommand writes output synchronously, save us the trouble of invoking (async) to ourself here
                }
            }

            using (Waiter.PolicyBlock(true))
            {
                try
                {
                    UIManager.Instance.IsExecutingScriptInShell = true;
                    // Returns false when the statement needs more lines. In that case the
                    // continuation prompt is shown next.
                    isCommandComplete = _scriptingEngine.InterpretInput(ShellInput);
                }
                catch (ScriptingExitException)
                {
                    _commandRunning = false; // the command has ended, so the window may close
                    if (ShellExit != null)
                        ShellExit(this, new ShellExitEventArgs());
                    return; // We are not interested trying to figure out if the command is complete once we exiting the shell ..
                }
                catch (Exception e)
                {
                    if (e.InnerException is CommandFailedException)
                    {
                        // The tab may need a change in its state to show project operation failed
                        UIManager.Instance.EventManager.PublishAndWait(new ProjectRelatedEvent("ProjectOperationFailed"));
                    }
                    // "Write" (like Console.Error.Write) doesn't get passed to the GUI (not sure why) and
                    // as this typically manifests a problem with the script itself, we want the person
                    // to see it .. .
                    WriteLine(e.Message);
                    TraceWriter.WriteLine(e.Message);
                    TraceWriter.WriteLine(Diagnostics.FullExceptionTrace(e));
                    // A failed command counts as complete, so the user goes back to the primary
                    // prompt and is not left in continuation mode.
                    isCommandComplete = true;
                }
                finally
                {
                    UIManager.Instance.IsExecutingScriptInShell = false;
                }
            }

            _prompt = isCommandComplete ? _scriptingEngine.Prompt : _scriptingEngine.ContinuationPrompt;
            Write(_prompt);
        }

        /// <summary>
        /// Turns the bytes the engine writes into text using the system default ANSI encoding. A
        /// multi-byte character split across two Write calls would decode wrongly.
        /// </summary>
        class OutputStream : MemoryStream
        {
            Shell _shell;
            public OutputStream(Shell shell)
            {
                _shell = shell;
            }
            public override void Write(byte[] buffer, int offset, int count)
            {
                string text = System.Text.Encoding.Default.GetString(buffer, offset, count);
                _shell.Write(text);
            }
        }

        class InputStream : MemoryStream
        {
            Shell _shell;
            byte[] _readBytes;
            int _readBytesOffset;

            public InputStream(Shell shell)
            {
                _shell = shell;
            }

            // Read a character from input stream. Jython's code.py uses read
            // method with count equal to 1 to get a character from user input.
            // Read blocks until the requested count of characters are read
            // or the stream end is reached. It returns the number of characters
            // actually read (which must never be greater than requested count).
            // If the end of the stream is reached the method must return -1.
            // It's the reponsibility of the implementer to flush output
            // streams being used if necessary, no part of the Jython must
            // not rely on this.
            //
            // Note that all this read does is call ReadLine to get the text already entered
            // by the user, then give that back to the caller a character at a time.
            // We can't use buffer to deliver the data, since that's of type byte, and
            // we're dealing in Unicode. Instead we copy them directly into a Unicode string.
            public override int Read(byte[] buffer, int offset, int count)
            {
                if (_readBytes == null)
                {
                    // This is the first invocation of Read() for this prompt, so ask the user for their input.
                    // Thereafter, since we'll have just stored the full line entered in readLine, we'll
                    // deliver it in chunks via the read invocations.
                    string txt = _shell.ReadLine();
                    _readBytes = System.Text.Encoding.Default.GetBytes(txt);
                    _readBytesOffset = 0;
                }

                // Actually return the data from readLine, using as many bytes as this invocation of Read() can handle, up to the end of readLine's input.
                int length = System.Math.Min(count, _readBytes.Length - _readBytesOffset);
                if (length > 0)
                {
                    System.Array.ConstrainedCopy(_readBytes, _readBytesOffset, buffer, offset, length);
                    _readBytesOffset += length;
                    if (_readBytesOffset >= _readBytes.Length)
                        _readBytes = null;
                }
                else if (count > 0)
                    _readBytes = null;
                // An empty line returns 0 and clears _readBytes, so the next call asks for
                // another line.
                return length;
            }
        }

    }
}
