/*
 * Covers the tools beside the bridge: JSON encoding and decoding, PowerDebug failure reports with
 * the caller's stack frame, the typed WeakReference, value equality of MemoryUsageStatistics, and
 * the bridge's memory-warning and quit events.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Xunit;

// The bridge keeps its state in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ToolsTests
{
  [Fact]
  public void JSONToolsEncodesAndDecodes()
  {
    var jsonObject = new Dictionary<string, object> { { "name", "reminder" }, { "count", 3 } };

    string json = JSONTools.JSONEncode(jsonObject);
    JsonData decoded = JSONTools.JSONDecode(json);

    // The encoder keeps insertion order and writes no spaces.
    Assert.Equal("{\"name\":\"reminder\",\"count\":3}", json);
    Assert.Equal("reminder", (string)decoded["name"]);
    Assert.Equal(3, (int)decoded["count"]);
    // Truncated JSON is expected to throw JsonException rather than return partial data.
    Assert.Throws<JsonException>(() => JSONTools.JSONDecode("{\"name\":"));
  }

  [Fact]
  public void VerifyReportsAFailureWithTheCallersFrame()
  {
    var reports = new List<string[]>();
    Action<string, string, UnityEngine.Object> onError = (message, stack, source) => reports.Add(new[] { message, stack });
    PowerDebug.OnErrorReported += onError;
    try
    {
      Assert.True(PowerDebug.Verify(true, "not reported"));
      // Verify returns its condition; only a false condition is reported.
      Assert.False(PowerDebug.Verify(false, "broken rule"));
      // RuntimeAssert reports the same way, which is why the list holds two messages.
      PowerDebug.RuntimeAssert(false, "broken assert");
    }
    finally
    {
      PowerDebug.OnErrorReported -= onError;
    }

    Assert.Equal(new[] { "broken rule", "broken assert" }, reports.ConvertAll(report => report[0]));
    foreach(var report in reports)
    {
      string firstLine = report[1].Split('\n')[0];
      // The first stack line must be this test method, not a PowerDebug frame, so reports point at
      // the code that broke the rule.
      Assert.StartsWith("Void VerifyReportsAFailureWithTheCallersFrame() in ToolsTests.cs:", firstLine);
    }
  }

  [Fact]
  public void WeakReferenceIsTypedAndRefusesOtherTypes()
  {
    var typed = new WeakReference<string>("first");
    typed.Target = "second";
    Assert.Equal("second", typed.Target);

    // This WeakReference<string> derives from System.WeakReference, so it can be used through the
    // untyped base.
    System.WeakReference untyped = typed;
    untyped.Target = "third";
    Assert.Equal("third", typed.Target);
    // A value of another type set through the base is expected to throw InvalidCastException.
    Assert.Throws<InvalidCastException>(() => untyped.Target = new object());
  }

  [Fact]
  public void MemoryUsageStatisticsCompareByValueAndErrorNeverEqualsItself()
  {
    Assert.True(new MemoryUsageStatistics(3.5f, 100f) == new MemoryUsageStatistics(3.5f, 100f));
    Assert.NotEqual(new MemoryUsageStatistics(3.5f, 100f), new MemoryUsageStatistics(3.5f, 99f));
    MemoryUsageStatistics error = MemoryUsageStatistics.ERROR;
    // ERROR is expected to be unequal even to itself, both through == and through Equals, while
    // other values with equal fields compare equal.
    Assert.False(error == MemoryUsageStatistics.ERROR);
    Assert.False(error.Equals(MemoryUsageStatistics.ERROR));
  }

  [Fact]
  public void FakeMemoryWarningReachesSubscribers()
  {
    int warnings = 0;
    Action onWarning = () => warnings++;
    RumbleNativeBridge.OnMemoryWarning += onWarning;
    RumbleNativeBridge.FakeMemoryWarning();
    RumbleNativeBridge.OnMemoryWarning -= onWarning;

    Assert.Equal(1, warnings);
  }

  [Fact]
  public void QuitApplicationRaisesQuitting()
  {
    int quits = 0;
    Action onQuit = () => quits++;
    Application.quitting += onQuit;
    // QuitApplication is expected to raise Application.quitting exactly once.
    RumbleNativeBridge.QuitApplication();
    Application.quitting -= onQuit;

    Assert.Equal(1, quits);
  }
}
