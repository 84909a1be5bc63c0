/*
 * Checks that starting the device-info component hands a push token to tokenDelegate, both when
 * Firebase dependencies are already available and when they have to be fixed first. It also checks
 * that a delivered message is logged together with its sender.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Firebase;
using Firebase.Messaging;
using UnityEngine;
using Xunit;

public class StartTests
{
  private static string StartAndWaitForToken()
  {
    var token = new TaskCompletionSource<string>();
    // TrySetResult is used so that any token arriving after the first is ignored instead of
    // throwing.
    RumbleNativeBridgeAndroidDeviceInfoAdditions.tokenDelegate = received => token.TrySetResult(received);
    try
    {
      new GameObject("bridge").AddComponent<RumbleNativeBridgeAndroidDeviceInfoAdditions>();
      // The wait covers the path through FixDependenciesAsync, which runs on a worker task.
      Assert.True(token.Task.Wait(TimeSpan.FromSeconds(10)), "no token arrived");
      return token.Task.Result;
    }
    finally
    {
      // Clears the delegate so that later starts do not call into this finished task source.
      RumbleNativeBridgeAndroidDeviceInfoAdditions.tokenDelegate = null;
    }
  }

  [Fact]
  public void TokenReachesTokenDelegateWhenDependenciesAreOrBecomeAvailable()
  {
    FirebaseApp.Status = DependencyStatus.Available;
    string first = StartAndWaitForToken();

    FirebaseApp.Status = DependencyStatus.UnavailableOther;
    string afterFix = StartAndWaitForToken();

    Assert.NotEmpty(first);
    Assert.NotEmpty(afterFix);
  }

  [Fact]
  public void DeliveredMessageIsLoggedWithItsSender()
  {
    FirebaseApp.Status = DependencyStatus.Available;
    new GameObject("bridge").AddComponent<RumbleNativeBridgeAndroidDeviceInfoAdditions>();
    TextWriter console = Console.Out;
    var log = new StringWriter();
    // Console output is captured only around the delivery, so the assert sees just the log of that
    // message.
    Console.SetOut(log);
    try
    {
      FirebaseMessaging.DeliverMessage(new FirebaseMessage { From = "/topics/news" });
    }
    finally
    {
      Console.SetOut(console);
    }

    Assert.Contains("Received a new message from: /topics/news", log.ToString());
  }
}
