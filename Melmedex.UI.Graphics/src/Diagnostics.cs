using System.Runtime.Serialization;

namespace Melmedex.UI.Graphics
{
  /// <summary>
  /// Process-wide diagnostics through one native Debugger. Each stream is null when it is disabled,
  /// and every output method then does nothing. The enabled flags are read once, when the type is
  /// initialised, so switching them later has no effect in this process.
  /// </summary>
  public class Diagnostics
  {
    /// <summary>
    /// A wrapper class to make thrown assert exceptions unambiguous.
    /// </summary>
    public class AssertFailureException : System.Exception
    {
      /// <summary>
      /// Constructs a new instance of AssertFailureException.
      /// </summary>
      public AssertFailureException()
        : base()
      {
      }

      /// <summary>
      /// Constructs a new instance of AssertFailureException.
      /// </summary>
      public AssertFailureException(string msg)
        : base(msg)
      {
      }

      /// <summary>
      /// Constructs a new instance of AssertFailureException.
      /// </summary>
      public AssertFailureException(string msg, System.Exception inner)
        : base(msg, inner)
      {
      }

      /// <summary>
      /// Constructs a new instance of AssertFailureException.
      /// </summary>
      protected AssertFailureException(SerializationInfo info, StreamingContext context)
        : base(info, context)
      {
      }
    }

    /// <summary>
    /// Must be disposed, usually with a using block, or the native trace scope begun in the
    /// constructor is never ended.
    /// </summary>
    private class ScopedTrace : System.IDisposable
    {
      public ScopedTrace(IDebugger p_trace, string p_func)
      {
        _trace = p_trace;
        // Tag is evaluated here, so the thread named in the trace is the one that opened the
        // scope.
        _trace.TraceBegin(Tag + " " + p_func, out _handle);
      }

      public void Dispose()
      {
        _trace.TraceEnd(_handle);
        // The handle is cleared after the end call, so it is not kept once the scope has closed.
        _handle = System.IntPtr.Zero;
      }

      private System.IntPtr _handle;
      private IDebugger _trace;
    }

    /// <summary>
    /// Returned when tracing is off, so callers can always write using (GetScopedTrace()) without
    /// checking for null.
    /// </summary>
    private class NullScopedTrace : System.IDisposable
    {
      public NullScopedTrace()
      {
      }

      public void Dispose()
      {
      }
    }

    private Diagnostics()
    {
      // A single native debugger serves all four streams; each stream is assigned only when its
      // own flag is set.
      _debugger = new Debugger();

      if (_debugger.IsOutEnabled)
      {
        _out = _debugger;
      }

      if (_debugger.IsErrEnabled)
      {
        _err = _debugger;
      }

      if (_debugger.IsLogEnabled)
      {
        _log = _debugger;
      }

      if (_debugger.IsTraceEnabled)
      {
        _trace = _debugger;
      }
    }

    private static string Tag
    {
      get
      {
        // Example: "(managed) thread(7, Render)"; the name is empty when the thread has none.
        return _tag + " " + ThreadId;
      }
    }

    private static string ThreadId
    {
      get
      {
        return string.Format("thread({0}, {1})",
                                System.Threading.Thread.CurrentThread.ManagedThreadId,
                                System.Threading.Thread.CurrentThread.Name);
      }
    }

    /// <summary>
    /// Sets up a scope in which if tracing mode is activated then 
    /// entering and leaving of the scope is traced together with the functionname.
    /// </summary>
    /// <returns>returns an IDisposable object</returns>
    public static System.IDisposable GetScopedTrace()
    {
      // Level 2 skips GetFunctionName and this method, so the name recorded is that of the method
      // calling GetScopedTrace.
      if (_instance._trace != null)
      {
        return new ScopedTrace(_instance._trace, GetFunctionName(2));
      }
      return new NullScopedTrace();
    }

    /// <summary>
    /// Equivalent to the Assert function in <assert.h>
    /// </summary>
    ///
    /// <param name="p_expression"> the expression which is assumed to be true.
    /// This parameter must not have any side-effects and should be inexpensive
    /// to compute as it will be evaluated even in release mode  </param>
    /// <param name="p_message"> a descriptive message which is printed if when
    /// the expression turns out to be false. </param>
    public static void Assert(bool p_expression, string p_message)
    {
      // The failure always throws, whether or not the error stream is enabled; logging comes first
      // so the message is recorded before the exception unwinds.
      if (!p_expression)
      {
        var s = GetAssertMessage(p_expression.ToString(), p_message);

        if (_instance._err != null)
        {
          _instance._err.DebugErr(s);
        }

        throw new AssertFailureException(s);
      }
    }

    /// <summary>
    /// Equivalent to the Assert function in <assert.h>
    /// </summary>
    ///
    /// <param name="p_expression"> the expression which is assumed to be true.
    /// This parameter must not have any side-effects and should be inexpensive
    /// to compute as it will be evaluated even in release mode  </param>
    public static void Assert(bool p_expression)
    {
      if (!p_expression)
      {
        var s = GetAssertMessage(p_expression.ToString(), "");

        if (_instance._err != null)
        {
          _instance._err.DebugErr(s);
        }

        throw new AssertFailureException(s);
      }
    }

    /// <summary>
    /// Asserts that expected is equal to actual
    /// </summary>
    ///
    /// <param name="p_expression"> the expression which is assumed to be true.
    /// This parameter must not have any side-effects and should be inexpensive
    /// to compute as it will be evaluated even in release mode  </param>
    /// <param name="p_message"> a descriptive message which is printed if when
    /// the expression turns out to be false. </param>
    public static void IsEqual(System.IComparable p_expected,
                               System.IComparable p_actual, string p_message)
    {
      // Both null count as equal; exactly one null gives NoComparison, so this assertion fails and
      // IsNotEqual passes.
      if (DoComparison(p_expected, p_actual) != Comparisons.Equal)
      {
        var s = GetAssertMessage(string.Format("{0} == {1}", p_expected, p_actual), p_message);

        if (_instance._err != null)
        {
          _instance._err.DebugErr(s);
        }

        throw new AssertFailureException(s);
      }
    }

    /// <summary>
    /// Asserts that expected is equal to actual
    /// </summary>
    ///
    /// <param name="p_expression"> the expression which is assumed to be true.
    /// This parameter must not have any side-effects and should be inexpensive
    /// to compute as it will be evaluated even in release mode  </param>
    public static void IsEqual(System.IComparable p_expected,
                               System.IComparable p_actual)
    {
      if (DoComparison(p_expected, p_actual) != Comparisons.Equal)
      {
        var s = GetAssertMessage(string.Format("{0} == {1}", p_expected,
                                                                   p_actual), "");

        if (_instance._err != null)
        {
          _instance._err.DebugErr(s);
        }

        throw new AssertFailureException(s);
      }
    }

    /// <summary>
    /// Asserts that expected is not equal to actual
    /// </summary>
    ///
    /// <param name="p_expression"> the expression which is assumed to be true.
    /// This parameter must not have any side-effects and should be inexpensive
    /// to compute as it will be evaluated even in release mode  </param>
    /// <param name="p_message"> a descriptive message which is printed if when
    /// the expression turns out to be false. </param>
    public static void IsNotEqual(System.IComparable p_expected,
                                  System.IComparable p_actual, string p_message)
    {
      if (DoComparison(p_expected, p_actual) == Comparisons.Equal)
      {
        var s = GetAssertMessage(string.Format("{0} != {1}", p_expected, p_actual), p_message);

        if (_instance._err != null)
        {
          _instance._err.DebugErr(s);
        }

        throw new AssertFailureException(s);
      }
    }

    /// <summary>
    /// Asserts that expected is not equal to actual
    /// </summary>
    ///
    /// <param name="p_expression"> the expression which is assumed to be true.
    /// This parameter must not have any side-effects and should be inexpensive
    /// to compute as it will be evaluated even in release mode  </param>
    public static void IsNotEqual(System.IComparable p_expected,
                                  System.IComparable p_actual)
    {
      if (DoComparison(p_expected, p_actual) == Comparisons.Equal)
      {
        var s = GetAssertMessage(string.Format("{0} != {1}", p_expected,
                                                                       p_actual), "");

        if (_instance._err != null)
        {
          _instance._err.DebugErr(s);
        }

        throw new AssertFailureException(s);
      }
    }

    /// <summary>
    /// Asserts that actual is less then expected
    /// </summary>
    ///
    /// <param name="p_expression"> the expression which is assumed to be true.
    /// This parameter must not have any side-effects and should be inexpensive
    /// to compute as it will be evaluated even in release mode  </param>
    /// <param name="p_message"> a descriptive message which is printed if when
    /// the expression turns out to be false. </param>
    public static void IsLessThen(System.IComparable p_expected,
                                  System.IComparable p_actual, string p_message)
    {
      // Passes only when actual is strictly below expected. Example: expected 5, actual 3 gives
      // CompareTo 2, which maps to LessThen. Equal values or a null argument fail.
      if (DoComparison(p_expected, p_actual) != Comparisons.LessThen)
      {
        var s = GetAssertMessage(string.Format("{0} < {1}", p_actual, p_expected), p_message);

        if (_instance._err != null)
        {
          _instance._err.DebugErr(s);
        }

        throw new AssertFailureException(s);
      }
    }

    /// <summary>
    /// Asserts that actual is less then expected
    /// </summary>
    ///
    /// <param name="p_expression"> the expression which is assumed to be true.
    /// This parameter must not have any side-effects and should be inexpensive
    /// to compute as it will be evaluated even in release mode  </param>
    public static void IsLessThen(System.IComparable p_expected,
                                  System.IComparable p_actual)
    {
      if (DoComparison(p_expected, p_actual) != Comparisons.LessThen)
      {
        var s = GetAssertMessage(string.Format("{0} < {1}", p_actual,
                                                     p_expected), "");

        if (_instance._err != null)
        {
          _instance._err.DebugErr(s);
        }

        throw new AssertFailureException(s);
      }
    }

    /// <summary>
    /// Asserts that actual is greater then expected
    /// </summary>
    ///
    /// <param name="p_expression"> the expression which is assumed to be true.
    /// This parameter must not have any side-effects and should be inexpensive
    /// to compute as it will be evaluated even in release mode  </param>
    /// <param name="p_message"> a descriptive message which is printed if when
    /// the expression turns out to be false. </param>
    public static void IsGreaterThen(System.IComparable p_expected,
                                     System.IComparable p_actual, string p_message)
    {
      // Passes only when actual is strictly above expected. Example: expected 3, actual 5 gives
      // CompareTo -2, which maps to MoreThen.
      if (DoComparison(p_expected, p_actual) != Comparisons.MoreThen)
      {
        var s = GetAssertMessage(string.Format("{0} > {1}", p_actual, p_expected), p_message);

        if (_instance._err != null)
        {
          _instance._err.DebugErr(s);
        }

        throw new AssertFailureException(s);
      }
    }

    /// <summary>
    /// Asserts that actual is greater then expected
    /// </summary>
    ///
    /// <param name="p_expression"> the expression which is assumed to be true.
    /// This parameter must not have any side-effects and should be inexpensive
    /// to compute as it will be evaluated even in release mode  </param>
    public static void IsGreaterThen(System.IComparable p_expected,
                                     System.IComparable p_actual)
    {
      if (DoComparison(p_expected, p_actual) != Comparisons.MoreThen)
      {
        var s = GetAssertMessage(string.Format("{0} > {1}", p_actual,
                                                        p_expected), "");

        if (_instance._err != null)
        {
          _instance._err.DebugErr(s);
        }

        throw new AssertFailureException(s);
      }
    }

    /// <summary>
    /// Asserts that p_object is null
    /// </summary>
    ///
    /// <param name="p_expression"> the expression which is assumed to be true.
    /// This parameter must not have any side-effects and should be inexpensive
    /// to compute as it will be evaluated even in release mode  </param>
    /// <param name="p_message"> a descriptive message which is printed if when
    /// the expression turns out to be false. </param>
    public static void IsNull(object p_object, string p_message)
    {
      if (p_object != null)
      {
        var s = GetAssertMessage(string.Format("{0} == null", p_object), p_message);

        if (_instance._err != null)
        {
          _instance._err.DebugErr(s);
        }

        throw new AssertFailureException(s);
      }
    }

    /// <summary>
    /// Asserts that p_object is null
    /// </summary>
    ///
    /// <param name="p_expression"> the expression which is assumed to be true.
    /// This parameter must not have any side-effects and should be inexpensive
    /// to compute as it will be evaluated even in release mode  </param>
    public static void IsNull(object p_object)
    {
      if (p_object != null)
      {
        var s = GetAssertMessage(string.Format("{0} == null", p_object), "");

        if (_instance._err != null)
        {
          _instance._err.DebugErr(s);
        }

        throw new AssertFailureException(s);
      }
    }

    /// <summary>
    /// Asserts that p_object is not null
    /// </summary>
    ///
    /// <param name="p_expression"> the expression which is assumed to be true.
    /// This parameter must not have any side-effects and should be inexpensive
    /// to compute as it will be evaluated even in release mode  </param>
    /// <param name="p_message"> a descriptive message which is printed if when
    /// the expression turns out to be false. </param>
    public static void IsNotNull(object p_object, string p_message)
    {
      if (p_object == null)
      {
        // p_object is always null here, so the argument formats as an empty string.
        var s = GetAssertMessage(string.Format("{0} != null", p_object), p_message);

        if (_instance._err != null)
        {
          _instance._err.DebugErr(s);
        }

        throw new AssertFailureException(s);
      }
    }

    /// <summary>
    /// Asserts that p_object is not null
    /// </summary>
    ///
    /// <param name="p_expression"> the expression which is assumed to be true.
    /// This parameter must not have any side-effects and should be inexpensive
    /// to compute as it will be evaluated even in release mode  </param>
    public static void IsNotNull(object p_object)
    {
      if (p_object == null)
      {
        var s = GetAssertMessage(string.Format("{0} != null", p_object), "");

        if (_instance._err != null)
        {
          _instance._err.DebugErr(s);
        }

        throw new AssertFailureException(s);
      }
    }

    /// <summary>
    /// A check that throws a warning if the p_expression is false.
    /// </summary>
    ///
    /// <param name="p_expression"> the expression which is assumed to be true </param>
    /// <param name="p_message"> a descriptive message which is printed if
    /// the expression turns out to be false </param>
    /// <returns> The value of the given expression </returns>
    public static bool Warning(bool p_expression, string p_message)
    {
      // Logs but never throws; it returns the expression unchanged, so it can be used directly as
      // an if condition.
      if (!p_expression)
      {
        string s = GetWarningMessage(p_expression.ToString(), p_message);

        if (_instance._err != null)
        {
          _instance._err.DebugErr(s);
        }
      }
      return p_expression;
    }

    /// <summary>
    /// A check that throws a warning if the p_expression is false.
    /// </summary>
    ///
    /// <param name="p_expression"> the expression which is assumed to be true </param>
    /// <returns> The value of the given expression </returns>
    public static bool Warning(bool p_expression)
    {
      if (!p_expression)
      {
        string s = GetWarningMessage(p_expression.ToString(), "");

        if (_instance._err != null)
        {
          _instance._err.DebugErr(s);
        }
      }
      return p_expression;
    }

    /// <summary>
    /// Writes a formatted string to the error stream
    /// </summary>
    ///
    /// <param name="p_string"> a formatted string to write </param>
    /// <param name="p_arg0"> first element in the list of arguments  </param>
    public static void WriteError(string p_string)
    {
      if (_instance._err != null)
      {
        // The text is not passed through string.Format, so braces in it need no escaping.
        _instance._err.DebugErr(Tag + " " + p_string + "\n");
      }
    }

    /// <summary>
    /// Writes a formatted string to the error stream
    /// </summary>
    ///
    /// <param name="p_string"> a formatted string to write </param>
    /// <param name="p_arg0"> first element in the list of arguments  </param>
    public static void WriteError(string p_pattern, object p_arg0)
    {
      if (_instance._err != null)
      {
        // The newline is appended to the pattern before formatting, so literal braces in the
        // pattern must be doubled or Format throws FormatException.
        _instance._err.DebugErr(Tag + " " +
                                       string.Format(p_pattern + "\n", p_arg0));
      }
    }

    /// <summary>
    /// Writes a formatted string to the error stream
    /// </summary>
    ///
    /// <param name="p_string"> a formatted string to write </param>
    /// <param name="p_arg0"> first element in the list of arguments  </param>
    /// <param name="p_arg1"> second element in the list of arguments  </param>
    public static void WriteError(string p_pattern,
                                  object p_arg0, object p_arg1)
    {
      if (_instance._err != null)
      {
        _instance._err.DebugErr(Tag + " " +
                                       string.Format(p_pattern + "\n", p_arg0, p_arg1));
      }
    }

    /// <summary>
    /// Writes a formatted string to the error stream
    /// </summary>
    ///
    /// <param name="p_string"> a formatted string to write </param>
    /// <param name="p_arg0"> first element in the list of arguments  </param>
    /// <param name="p_arg1"> second element in the list of arguments  </param>
    /// <param name="p_arg2"> third element in the list of arguments  </param>
    public static void WriteError(string p_pattern,
                                  object p_arg0, object p_arg1, object p_arg2)
    {
      if (_instance._err != null)
      {
        _instance._err.DebugErr(Tag + " " + string.Format(p_pattern + "\n",
                                                    p_arg0, p_arg1, p_arg2));
      }
    }

    /// <summary>
    /// Writes a formatted string to the out stream
    /// </summary>
    ///
    /// <param name="p_string"> a formatted string to write </param>
    /// <param name="p_arg0"> first element in the list of arguments  </param>
    public static void WriteLine(string p_string)
    {
      if (_instance._out != null)
      {
        _instance._out.DebugOut(Tag + " " + p_string + "\n");
      }
    }

    /// <summary>
    /// Writes a formatted string to the out stream
    /// </summary>
    ///
    /// <param name="p_string"> a formatted string to write </param>
    /// <param name="p_arg0"> first element in the list of arguments  </param>
    public static void WriteLine(string p_pattern, object p_arg0)
    {
      if (_instance._out != null)
      {
        _instance._out.DebugOut(Tag + " " +
                                        string.Format(p_pattern + "\n", p_arg0));
      }
    }

    /// <summary>
    /// Writes a formatted string to the out stream
    /// </summary>
    ///
    /// <param name="p_string"> a formatted string to write </param>
    /// <param name="p_arg0"> first element in the list of arguments  </param>
    /// <param name="p_arg1"> second element in the list of arguments  </param>
    public static void WriteLine(string p_pattern,
                                 object p_arg0, object p_arg1)
    {
      if (_instance._out != null)
      {
        _instance._out.DebugOut(Tag + " " +
                                      string.Format(p_pattern + "\n", p_arg0, p_arg1));
      }
    }

    /// <summary>
    /// Writes a formatted string to the out stream
    /// </summary>
    ///
    /// <param name="p_string"> a formatted string to write </param>
    /// <param name="p_arg0"> first element in the list of arguments  </param>
    /// <param name="p_arg1"> second element in the list of arguments  </param>
    /// <param name="p_arg2"> third element in the list of arguments  </param>
    public static void WriteLine(string p_pattern,
                                 object p_arg0, object p_arg1, object p_arg2)
    {
      if (_instance._out != null)
      {
        _instance._out.DebugOut(Tag + " " + string.Format(p_pattern + "\n",
                                                          p_arg0, p_arg1, p_arg2));
      }
    }

    ///<summary>
    /// performs a comparison and returns an enumeration of the type Comparisons
    /// which states whether comopserer is less then, greater than or equal
    /// to comparisess
    ///</summary>
    private static Comparisons DoComparison(System.IComparable p_expected,
                                            System.IComparable p_actual)
    {
      // Checked before the single-null case so that two nulls count as equal rather than
      // incomparable.
      if (p_expected == null && p_actual == null)
      {
        return Comparisons.Equal;
      }

      if (p_actual == null || p_expected == null)
      {
        // cant do any comparisson
        return Comparisons.NoComparison;
      }

      // CompareTo may throw ArgumentException when the two values are of types it cannot compare;
      // that exception propagates to the caller.
      var result = p_expected.CompareTo(p_actual);

      if (result > 0)
      {
        return Comparisons.LessThen;
      }
      else if (result < 0)
      {
        return Comparisons.MoreThen;
      }
      else
      {
        return Comparisons.Equal;
      }
    }

    /// <summary>
    /// Attempts to return the function name of the caller's caller.
    /// </summary>
    ///
    /// <param name="p_levelsUp"> the number of levels up in the stack</param>
    private static string GetFunctionName(uint p_levelsUp)
    {
      // Any failure while inspecting the stack gives the placeholder text, so a trace call never
      // throws because of naming.
      try
      {
        var frame = new
          System.Diagnostics.StackFrame((int)p_levelsUp, true);
        return GetFunctionName(frame);
      }
      catch
      {
      }

      return "<*** no function name could be retrieved ***>";
    }

    /// <summary>
    /// Attempts to return the function name of the current frame
    /// </summary>
    ///
    /// <param name="p_frame"> the number of levels up in the stack</param>
    private static string GetFunctionName(System.Diagnostics.StackFrame p_frame)
    {
      var m = p_frame.GetMethod();

      // The line number is 0 when no symbol file is available. Example: "Scene.Draw @line 42
      // \t\t(Melmedex.UI.Graphics [x.dll])".
      return string.Format("{0}.{1} @line {2} \t\t({3})",
                               m.DeclaringType.Name, m.Name, p_frame.GetFileLineNumber(),
                               string.Format("{0} [{1}]", m.DeclaringType.Namespace,
                               m.Module));
    }

    /// <summary>
    /// Returns a string containing the stack frame of the call
    /// This ignores any functions defined in the same name as the
    /// defining top level module in this compilationunit.
    /// </summary>
    ///
    /// <param name="p_levelsUp"> the number of levels up in the stack</param>
    private static string GetStackTraceAsString(uint p_levelsUp)
    {
      try
      {
        // Skipping two frames drops this method and the message builder, so the trace starts at
        // the assertion or warning method.
        var frames = new
          System.Diagnostics.StackTrace((int)p_levelsUp, true);
        string result = "";
        for (int i = 0; i != frames.FrameCount; ++i)
        {
          var frame = frames.GetFrame(i);

          // Each frame takes its own tab-indented line, so the result ends with a newline; an
          // empty trace gives an empty string.
          result += ("\t" + GetFunctionName(frame) + "\n");
        }

        return result;
      }
      catch
      {
      }

      return "<*** no call stack available ***>";
    }

    ///<summary>
    /// Builds up a sensable assert message
    ///</summary>
    private static string GetAssertMessage(string p_expression,
                                           string p_message)
    {
      // Example: "(managed) thread(1, ) Assert(False) failed with msg", followed by the traceback.
      string headerString = string.Format("{0} Assert({1}) failed with " +
                                "{2}", Tag, p_expression, p_message);
      string footerString = "\ttraceback:\n" + GetStackTraceAsString(2);
      return string.Format("{0}\n{1}\n", headerString, footerString);
    }

    ///<summary>
    /// Builds up a sensable warning message
    ///</summary>
    private static string GetWarningMessage(string p_expression,
                                            string p_message)
    {
      string headerString = string.Format("{0} Warning({1}) with " +
                              "{2}", Tag, p_expression, p_message);
      string footerString = "\ttraceback:\n" + GetStackTraceAsString(2);
      return string.Format("{0}\n{1}\n", headerString, footerString);
    }

    ///<summary>
    /// Creates a singleton instance used by clients.
    ///</summary>
    static Diagnostics()
    {
      _instance = new Diagnostics();
    }

    private IDebugger _debugger;
    private IDebugger _out;
    private IDebugger _err;
    private IDebugger _log;
    private IDebugger _trace;
    private static readonly string _tag = "(managed)";

    private static Diagnostics _instance;

    private enum Comparisons
    {
      Equal,
      LessThen,
      MoreThen,
      NoComparison
    };
  }
}
