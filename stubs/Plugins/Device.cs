// Stand-ins for the device plugins LocalNotification, NativeShare and MNPopup: each call reports through Debug.Log.
using System;
using UnityEngine;

public static class LocalNotification
{
    /// <summary>
    /// Only logs, with the delay in whole seconds; the real plugin schedules a device notification.
    /// </summary>
    public static void SendNotification(int id, long delayMs, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon, string soundName, string channel)
    {
        Debug.Log("Notification " + id + " in " + delayMs / 1000 + " s: " + title);
    }

    public static void SendRepeatingNotification(int id, long delayMs, long timeoutMs, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon, string soundName, string channel)
    {
        Debug.Log("Notification " + id + " in " + delayMs / 1000 + " s, every " + timeoutMs / 1000 + " s: " + title);
    }

    public static void CancelNotification(int id)
    {
        Debug.Log("Notification " + id + " cancelled");
    }
}

public static class NativeShare
{
    public static void Share(string body, string filePath, string url, string subject, string mimeType)
    {
        Debug.Log("Share: " + filePath);
    }
}

// Shown and left open: nobody taps its actions.
public class MNPopup
{
    string text;

    public MNPopup(string title, string message) { text = title + ": " + message; }

    public void AddAction(string title, Action action) { text += " [" + title + "]"; }
    /// <summary>
    /// Ignored: unlike a native popup, this never reports a dismissal.
    /// </summary>
    public void AddDismissListener(Action listener) { }
    public void Show() { Debug.Log("Popup: " + text); }
}
