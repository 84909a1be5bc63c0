// Stand-in for the Firebase SDK: the dependency check and the messaging events that src/ uses.
// There is no messaging server here: DeliverMessage plays its part.
using System;
using System.Threading.Tasks;

namespace Firebase
{
  public enum DependencyStatus
  {
    Available,
    UnavailableOther
  }

  public static class FirebaseApp
  {
    // Available unless a test sets it otherwise; FixDependenciesAsync makes it Available.
    public static DependencyStatus Status = DependencyStatus.Available;

    public static DependencyStatus CheckDependencies()
    {
      return Status;
    }

    public static Task<DependencyStatus> FixDependenciesAsync()
    {
      return Task.Run(() =>
      {
        Status = DependencyStatus.Available;
        return Status;
      });
    }
  }
}

namespace Firebase.Messaging
{
  public class FirebaseMessage
  {
    public string From { get; set; }
  }

  public class TokenReceivedEventArgs : EventArgs
  {
    public TokenReceivedEventArgs(string token)
    {
      Token = token;
    }

    public string Token { get; private set; }
  }

  public class MessageReceivedEventArgs : EventArgs
  {
    public MessageReceivedEventArgs(FirebaseMessage message)
    {
      Message = message;
    }

    public FirebaseMessage Message { get; private set; }
  }

  public static class FirebaseMessaging
  {
    // Each new handler is handed a fresh registration token, as the SDK does on registration.
    public static event EventHandler<TokenReceivedEventArgs> TokenReceived
    {
      add
      {
        value(null, new TokenReceivedEventArgs(Guid.NewGuid().ToString("N")));
      }
      remove
      {
      }
    }

    public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

    // Delivers a message to the MessageReceived handlers, as the messaging server would.
    public static void DeliverMessage(FirebaseMessage message)
    {
      if (MessageReceived != null)
        MessageReceived(null, new MessageReceivedEventArgs(message));
    }
  }
}
