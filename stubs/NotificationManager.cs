// Stand-in for the phone's local notifications: the pending reminders are kept in a list and logged.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NotificationManager
{
    private static readonly List<(DateTime fireTime, string message)> _pending = new List<(DateTime fireTime, string message)>();

    public static IReadOnlyList<(DateTime fireTime, string message)> PendingNotifications { get { return _pending.AsReadOnly(); } }

    public static void ScheduleLocalNotification(DateTime fireTime, string message)
    {
        // Nothing is ever shown at fireTime in this stub: the entry only stays in the list until
        // cancelled.
        _pending.Add((fireTime, message));
        Debug.Log("NotificationManager: scheduled \"" + message + "\" for " + fireTime.ToString("yyyy-MM-dd HH:mm:ss"));
    }

    public static void CancelLocalNotifcations()
    {
        _pending.Clear();
        Debug.Log("NotificationManager: all local notifications cancelled.");
    }
}
