// Stands in for Microsoft.Maui.Controls.MessagingCenter, which MAUI 10 made internal: a small
// stand-in written from the app's calls. The app reaches it through
// `global using Stubs.Messaging;`, which wins over MAUI's inaccessible class.
namespace Stubs.Messaging;

/// <summary>
/// Delivers a message to the callbacks subscribed to it with the same TSender and TArgs (and, where a
/// subscription names a source, from that sender only), at once and on the sender's thread.
/// Subscribers are held strongly.
/// </summary>
public static class MessagingCenter
{
    static readonly object Gate = new();
    static readonly List<Subscription> Subscriptions = new();

    public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null)
        where TSender : class
    {
        ArgumentNullException.ThrowIfNull(subscriber);
        ArgumentNullException.ThrowIfNull(callback);
        lock (Gate)
        {
            Subscriptions.Add(new Subscription(message, typeof(TSender), typeof(TArgs), subscriber, callback, source));
        }
    }

    public static void Unsubscribe<TSender, TArgs>(object subscriber, string message)
        where TSender : class
    {
        lock (Gate)
        {
            Subscriptions.RemoveAll(s => s.Subscriber == subscriber && s.Message == message
                && s.SenderType == typeof(TSender) && s.ArgsType == typeof(TArgs));
        }
    }

    public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args)
        where TSender : class
    {
        ArgumentNullException.ThrowIfNull(sender);
        List<Subscription> receivers;
        lock (Gate)
        {
            receivers = Subscriptions
                .Where(s => s.Message == message && s.SenderType == typeof(TSender) && s.ArgsType == typeof(TArgs)
                    && (s.Source == null || s.Source == sender))
                .ToList();
        }

        foreach (var receiver in receivers)
        {
            ((Action<TSender, TArgs>)receiver.Callback)(sender, args);
        }
    }

    sealed record Subscription(string Message, Type SenderType, Type ArgsType, object Subscriber, Delegate Callback, object Source);
}
