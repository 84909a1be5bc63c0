// Stand-in for the Unity engine: only the members that src/ calls, enough for the bridge to run
// outside the engine as the game's Android player. AndroidJavaClass and AndroidJavaObject stand
// in for the engine's bridge into Java: they reach the class in stubs/ whose full name is the Java
// class name and call its methods by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
  public class Object
  {
  }

  public class Component : Object
  {
  }

  public class MonoBehaviour : Component
  {
  }

  public class GameObject : Object
  {
    public readonly string name;

    public GameObject(string name)
    {
      this.name = name;
    }

    // Creates the component and runs its Start, as the engine does.
    public T AddComponent<T>() where T : Component, new()
    {
      // Start runs at once inside AddComponent here; Unity calls Awake on adding and Start only
      // later, before the component's first frame update.
      T component = new T();
      MethodInfo start = typeof(T).GetMethod("Start", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
      if (start != null)
        start.Invoke(component, null);
      return component;
    }
  }

  public enum RuntimePlatform
  {
    OSXEditor,
    OSXPlayer,
    WindowsPlayer,
    WindowsEditor,
    IPhonePlayer,
    Android,
    LinuxPlayer
  }

  public static class Application
  {
    // The stand-in plays the game's Android player.
    public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

    public static string version
    {
      get
      {
        // The assembly version stands in for the version Unity takes from the player settings.
        Assembly program = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
        return program.GetName().Version.ToString();
      }
    }

    public static event Action quitting;

    public static void Quit()
    {
      // Unlike Unity, Quit only raises quitting, and the process keeps running.
      if (quitting != null)
        quitting();
    }
  }

  public static class Debug
  {
    public static void Log(object message)
    {
      Console.WriteLine(message);
    }

    public static void Log(object message, Object context)
    {
      Console.WriteLine(message + " (" + context + ")");
    }

    public static void LogWarning(object message)
    {
      Console.Error.WriteLine("Warning: " + message);
    }

    public static void LogWarning(object message, Object context)
    {
      Console.Error.WriteLine("Warning: " + message + " (" + context + ")");
    }

    public static void LogError(object message)
    {
      Console.Error.WriteLine("Error: " + message);
    }

    public static void LogError(object message, Object context)
    {
      Console.Error.WriteLine("Error: " + message + " (" + context + ")");
    }
  }

  public static class PlayerPrefs
  {
    /// <summary>
    /// Prefs live only in memory for this run; Unity's PlayerPrefs are saved on the device.
    /// </summary>
    private static readonly Dictionary<string, int> m_ints = new Dictionary<string, int>();

    public static int GetInt(string key, int defaultValue)
    {
      int value;
      return m_ints.TryGetValue(key, out value) ? value : defaultValue;
    }

    public static void SetInt(string key, int value)
    {
      m_ints[key] = value;
    }
  }

  public static class QualitySettings
  {
    private static int m_level = 0;

    public static string[] names
    {
      get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; }
    }

    public static int GetQualityLevel()
    {
      return m_level;
    }

    public static void SetQualityLevel(int index, bool applyExpensiveChanges)
    {
      // applyExpensiveChanges is ignored here, while Unity uses it to decide whether costly
      // changes such as anti-aliasing are applied.
      m_level = index;
    }
  }

  public static class GUIUtility
  {
    // The engine's clipboard.
    public static string systemCopyBuffer { get; set; }
  }

  public class TextEditor
  {
    public string text = string.Empty;
    private int m_selectStart;
    private int m_selectEnd;

    public void SelectAll()
    {
      m_selectStart = 0;
      m_selectEnd = text.Length;
    }

    // Copies the selection, and only it; with nothing selected the clipboard is left as it is.
    public void Copy()
    {
      if (m_selectEnd > m_selectStart)
        GUIUtility.systemCopyBuffer = text.Substring(m_selectStart, m_selectEnd - m_selectStart);
    }
  }

  public class AndroidJavaObject : IDisposable
  {
    private readonly Type m_javaClass;
    private readonly object m_instance;

    internal AndroidJavaObject(Type javaClass, object instance)
    {
      m_javaClass = javaClass;
      m_instance = instance;
    }

    public void Call(string methodName, params object[] args)
    {
      Invoke(m_instance, methodName, args);
    }

    public T Call<T>(string methodName, params object[] args)
    {
      return Wrap<T>(Invoke(m_instance, methodName, args));
    }

    public void CallStatic(string methodName, params object[] args)
    {
      Invoke(null, methodName, args);
    }

    public T CallStatic<T>(string methodName, params object[] args)
    {
      return Wrap<T>(Invoke(null, methodName, args));
    }

    /// <summary>
    /// Does nothing; Unity's Dispose releases the Java-side reference.
    /// </summary>
    public void Dispose()
    {
    }

    private object Invoke(object target, string methodName, object[] args)
    {
      BindingFlags flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
      MethodInfo method = m_javaClass.GetMethod(methodName, flags);
      if (method == null)
        throw new MissingMethodException(m_javaClass.FullName, methodName);
      return method.Invoke(target, args);
    }

    private T Wrap<T>(object result)
    {
      if (typeof(T) == typeof(AndroidJavaObject))
        return (T)(object)new AndroidJavaObject(result.GetType(), result);
      return (T)result;
    }
  }

  public class AndroidJavaClass : AndroidJavaObject
  {
    public AndroidJavaClass(string className)
      : base(typeof(AndroidJavaClass).Assembly.GetType(className, true), null)
    {
    }
  }
}

namespace UnityEngine.Rendering
{
}
