// Stand-in for the local notifications plugin (NotificationUtil): not rebuilt; each scheduled
// message is logged and kept by id (a later one with the same id replaces it) for tests to read.
// The kept messages are dropped on Engine.Reset.
using System.Collections.Generic;
using UnityEngine;

public static class NotificationUtil
{
    private static readonly Dictionary<int, (int Delay, string Title, string Message)> _scheduled =
        new Dictionary<int, (int Delay, string Title, string Message)>();

    static NotificationUtil()
    {
        Engine.Resetting += () => _scheduled.Clear();
    }

    /// <summary>Test hook: the scheduled messages by id (delay in seconds).</summary>
    public static IReadOnlyDictionary<int, (int Delay, string Title, string Message)> Scheduled
    {
        get { return _scheduled; }
    }

    public static void NotificationMessage(int id, string ticker, string title, string message, int delay)
    {
        Debug.Log("[Notification] schedule " + id + " in " + delay + " s: " + title + " / " + message);
        _scheduled[id] = (delay, title, message);
    }
}
