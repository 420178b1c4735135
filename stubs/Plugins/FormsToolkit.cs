// Stand-in for FormsToolkit: messages by name.
using Callback = System.Action<FormsToolkit.IMessagingService>;

namespace FormsToolkit;

public interface IMessagingService
{
    void Subscribe(string message, Callback callback);
    void Unsubscribe(string message);
    void SendMessage(string message);
}

public class MessagingService : IMessagingService
{
    readonly Dictionary<string, Callback> _callbacks = new();

    public static IMessagingService Current { get; } = new MessagingService();
    public void Subscribe(string message, Callback callback) => _callbacks[message] = _callbacks.TryGetValue(message, out var c) ? c + callback : callback;
    public void Unsubscribe(string message) => _callbacks.Remove(message);
    public void SendMessage(string message) => (_callbacks.TryGetValue(message, out var c) ? c : null)?.Invoke(this);
}
