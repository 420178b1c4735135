// Stand-in for FormsToolkit: messages by name.
using Callback = System.Action<FormsToolkit.MessagingService>;

namespace FormsToolkit;

public class MessagingService
{
    readonly Dictionary<string, Callback> _callbacks = new();

    public static MessagingService Current { get; } = new MessagingService();
    public void Subscribe(string message, Callback callback) => _callbacks[message] = _callbacks.TryGetValue(message, out var c) ? c + callback : callback;
    public void Unsubscribe(string message) => _callbacks.Remove(message);
    public void SendMessage(string message) => (_callbacks.TryGetValue(message, out var c) ? c : null)?.Invoke(this);
}
