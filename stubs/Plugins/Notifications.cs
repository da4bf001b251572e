// Stand-in for Simple Android Notifications (Assets.SimpleAndroidNotifications): nothing is shown; each
// notification sent is recorded (NotificationManager.Sent) and CancelAll clears the record; both print a
// line to StandIn.Output ("[notification] scheduled in 3600 s: <title>: <message>").
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
        Heart,
    }

    public static class NotificationManager
    {
        public class Notification
        {
            public int Id;
            public TimeSpan Delay;
            public string Title;
            public string Message;
            public Color SmallIconColor;
            public NotificationIcon SmallIcon;
        }

        static readonly List<Notification> sent = new List<Notification>();
        static int lastId;

        public static IReadOnlyList<Notification> Sent
        {
            get { return sent; }
        }

        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.Heart)
        {
            lastId++;
            sent.Add(new Notification { Id = lastId, Delay = delay, Title = title, Message = message, SmallIconColor = smallIconColor, SmallIcon = smallIcon });
            StandIn.Output.WriteLine("[notification] scheduled in " + (int)delay.TotalSeconds + " s: " + title + ": " + message);
            return lastId;
        }

        public static void CancelAll()
        {
            sent.Clear();
            StandIn.Output.WriteLine("[notification] all cancelled");
        }
    }
}
