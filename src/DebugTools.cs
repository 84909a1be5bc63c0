/*
 * Debug helpers for Unity. PowerDebug builds short summaries of the calling stack, checks
 * conditions and reports failures to the Unity console and to subscribed handlers, and wraps
 * console logging with an optional context object. WeakReference<T> puts a typed Target over the
 * runtime weak reference. Every Verify overload funnels into the five-argument generic one, and
 * each hop adds one to skipFrames so the reported frames start at the original caller. Failure
 * messages are built only when the condition is false. OnErrorReported and OnPopupAlert are static
 * events shared by all callers.
 */
using System;
using System.Diagnostics;
using System.Text;
using UnityEngine;
using Debug=UnityEngine.Debug;

// For debug logging tools
public class DebugTools
{
};


public static class PowerDebug
{
  /// <summary>
  /// Walks up to depth frames above the caller, skipping skipFrames more, and writes one "method in
  /// file:line" entry per frame, separated by newlines. Frame 0 is this method, so the loop starts
  /// at 1; with skipFrames 0 the first entry is the direct caller.
  /// </summary>
  public static string CalledFrom(int skipFrames=0, int depth=5)
  {
    // Capacity guess of 64 characters per frame, e.g. 320 for the default depth of 5.
    var resultBuilder = new StringBuilder(depth * 64);

    string separator = string.Empty;
    for(int i = 1; i <= depth; ++i)
    {
      var stackFrame = new StackFrame(skipFrames + i, true);

      var fileName = stackFrame.GetFileName();
      var className = fileName != null ? fileName.FileName() : null;
      // Falls back to the full path when the shortened name is empty; frames without file
      // information stay null and are printed as UNITY_CLASS.
      if(className.IsNullOrEmpty())
      {
        className = fileName;
      }

      // The separator is written before the frame is checked, so output that stops at a later
      // frame with no method ends with a newline.
      resultBuilder.Append(separator);
      separator = "\n";

      if(stackFrame == null)
      {
        break;
      }
      var method = stackFrame.GetMethod();

      if(method == null)
      {
        break;
      }

      resultBuilder.Append(method.ToString());
      resultBuilder.Append(" in ");
      resultBuilder.Append(className ?? "UNITY_CLASS");
      resultBuilder.Append(':');

      resultBuilder.Append(stackFrame.GetFileLineNumber());
    }

    return resultBuilder.ToString();
  }

  /// <summary>
  /// The Conditional attribute removes calls, argument evaluation included, unless
  /// TEST_DEBUG_ASSERTS is defined where the call is compiled.
  /// </summary>
  [Conditional("TEST_DEBUG_ASSERTS")]
  public static void DebugAssert(bool condition, string message="Unknown Error")
  {
    // Passes 2 so that both this method and RuntimeAssert are left out of the reported frames.
    RuntimeAssert(condition,message,2);
  }

  public static void RuntimeAssert(bool condition, string message="Unknown Error", int ignoreDepth=1)
  {
    Verify(condition,message,1+ignoreDepth);
  }

  public static bool Verify(bool condition, int skipFrames = 1)
  {
    return Verify(condition, "Unexplained", skipFrames + 1);
  }

  public static bool Verify(bool condition, string message, int skipFrames = 1)
  {
    return Verify(condition, msgParam => msgParam, message, skipFrames + 1);
  }

  public static bool Verify(bool condition, Func<string> messageBuilder, int skipFrames = 1)
  {
    return Verify(condition,
      messageBuilderParam => messageBuilderParam(),
      messageBuilder, skipFrames+1);

  }

  public static event Action<string, string, UnityEngine.Object> OnErrorReported;
  public static event Action<Func<object, string>, object, string, UnityEngine.Object> OnPopupAlert;

  public static bool Verify<T>(bool condition, Func<T, string> messageBuilder, T messageParam, int skipFrames = 1)
  {
    return Verify(condition,messageBuilder,messageParam,null,skipFrames+1);
  }

  /// <summary>
  /// Trace: a caller's Verify(cond, "msg") arrives here with skipFrames 3, and CalledFrom(3) starts
  /// at frame 4. That count passes CalledFrom, this method, the four-argument overload and the
  /// string overload, so the first entry is the caller. Returns condition so callers can branch on
  /// it.
  /// </summary>
  public static bool Verify<T>(bool condition, Func<T, string> messageBuilder, T messageParam, UnityEngine.Object responsibleObject, int skipFrames = 1)
  {
    if(!condition)
    {
      // Built only on failure, so callers can pass costly formatting without paying for it when
      // the check passes.
      string message = messageBuilder(messageParam);
      string stackFrameSource = CalledFrom(skipFrames, 5);

      LogError(responsibleObject, "Verification failed at: " + stackFrameSource + "\n" + message);

      string stackFrameSourceResult = stackFrameSource ?? CalledFrom(skipFrames,5);

      // Handlers get the raw message and stack text; the popup handler also gets a formatter that
      // adds a "Verification Failed" prefix.
      OnErrorReported.SafeInvoke(
        message, stackFrameSourceResult, responsibleObject
      );

      OnPopupAlert.SafeInvoke(
        paramMessage => "Verification Failed: " + paramMessage,
        message,
        stackFrameSourceResult,
        responsibleObject);
    }

    return condition;
  }

  /// <summary>
  /// Shows the message through popup handlers when any are subscribed, passing a formatter that
  /// returns it unchanged; otherwise logs it as a console error together with the stack text.
  /// </summary>
  public static void Alert(string message, string stack, UnityEngine.Object responsibleObject=null)
  {
    if(OnPopupAlert != null)
    {
      OnPopupAlert(
        stringMsg => (string) stringMsg, message, stack, responsibleObject
        );
    }
    else
    {
      Debug.LogError("Popups are not enabled: " + message + "\nstack:" + stack, responsibleObject);
    }
  }

  /// <summary>
  /// A single argument is logged as its own ToString text; several are joined with no separator. A
  /// non-null sourceObject is passed to the console as context.
  /// </summary>
  public static void LogWarning(UnityEngine.Object sourceObject, params object[] logInfo)
  {
    string strInfo;
    if(logInfo.Length == 1)
    {
      strInfo = logInfo[0].ToString();
    }
    else
    {
      strInfo = String.Concat(logInfo);
    }

    if(sourceObject != null)
    {
      Debug.LogWarning(strInfo, sourceObject);
    }
    else
    {
      Debug.LogWarning(strInfo);
    }
  }

  /// <summary>
  /// Calls whose arguments are all strings bind to this overload rather than the object one.
  /// </summary>
  public static void LogWarning(UnityEngine.Object sourceObject, params string[] stringLogInfo)
  {
    string strInfo;
    if(stringLogInfo.Length == 1)
    {
      strInfo = stringLogInfo[0];
    }
    else
    {
      strInfo = String.Concat(stringLogInfo);
    }

    if(sourceObject != null)
    {
      Debug.LogWarning(strInfo, sourceObject);
    }
    else
    {
      Debug.LogWarning(strInfo);
    }
  }


  /// <summary>
  /// Joins the arguments with no separator and logs them with no context object.
  /// </summary>
  public static void LogError(params object[] stringLogInfo)
  {
    Debug.LogError(String.Concat(stringLogInfo));
  }

  public static void LogError(params string[] stringLogInfo)
  {
    // The cast selects the overload that takes a context object, here none.
    LogError((UnityEngine.Object)null, stringLogInfo);
  }

  public static void LogError(UnityEngine.Object sourceObject, params string[] stringLogInfo)
  {
    string strInfo;
    if(stringLogInfo.Length == 1)
    {
      strInfo = stringLogInfo[0];
    }
    else
    {
      strInfo = String.Concat(stringLogInfo);
    }

    if(sourceObject != null)
    {
      Debug.LogError(strInfo, sourceObject);
    }
    else
    {
      Debug.LogError(strInfo);
    }
  }
}


/// <summary>
/// Typed view over the runtime weak reference: the new Target reads and writes T, while writes
/// through the inherited object property go through the base class's casting setter.
/// </summary>
public class WeakReference<T> : CovariantEnforcingWeakReference<T> where T : class
{
  public static void UnitTest()
  {
    WeakReference<string> weakStringReference = new WeakReference<string>("test");
    weakStringReference.Target = null;
    weakStringReference.Target = "testAgain";

    string targetValue = weakStringReference.Target;
    UnityEngine.Debug.LogWarning("targetValue=" + targetValue + " expected 'testAgain'");

    WeakReference objRef = weakStringReference;

    objRef.Target = "anotherString";

    UnityEngine.Debug.LogWarning("objRef.Target==" + objRef.Target + " expected : 'anotherString'");

    try
    {
      // Assigning a non-string through the untyped reference reaches the overridden setter, whose
      // cast throws InvalidCastException; the catch logs it as expected.
      objRef.Target = new object();
    }
    catch(Exception e)
    {
      UnityEngine.Debug.LogError("Threw expected exception " + e);
    }
  }

  public WeakReference() : base(null)
  {
  }

  public WeakReference(T target) : base(target)
  {
  }

  public WeakReference(T target, bool trackResurrection) : base(target,trackResurrection)
  {
  }

  public new T Target
  {
    get
    {
      // Reads null once the target has been collected or was never set.
      return (T)base.Target;
    }
    set
    {
      SetTypedTarget(value);
    }
  }

  public static implicit operator WeakReference<T>(T value)
  {
    return new WeakReference<T>(value);
  }

  public static implicit operator T(WeakReference<T> weakReference)
  {
    // A null wrapper converts to null instead of throwing.
    return weakReference != null ? weakReference.Target : null;
  }
}


[Obsolete("Use WeakReference<T> Instead")]
public class CovariantEnforcingWeakReference<T> : WeakReference where T : class
{
  protected CovariantEnforcingWeakReference(T target) : base(target)
  {
  }

  protected CovariantEnforcingWeakReference(T target, bool trackResurrection) : base(target,trackResurrection)
  {
  }

  /// <summary>
  /// Only the setter is overridden. The cast makes writes through a plain WeakReference throw for
  /// anything that is not a T, while null passes.
  /// </summary>
  public override object Target
  {
    set
    {
      base.Target = (T)value;
    }
  }

  protected void SetTypedTarget(T value)
  {
    base.Target = value;
  }

  public static implicit operator CovariantEnforcingWeakReference<T>(T value)
  {
    // Returns the derived WeakReference<T>, so a plain T converts to either type.
    return new WeakReference<T>(value);
  }
}
