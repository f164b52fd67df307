// Stand-in for Voxel Busters Native Plugins' notifications (VoxelBusters.NativePlugins): NPBinding.NotificationService
// keeps the scheduled local notifications in memory under the ids it returns; no OS shows them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public static class NPBinding
    {
        public static NotificationService NotificationService { get; } = new NotificationService();
        public static Sharing.SharingService Sharing { get; } = new Sharing.SharingService();
    }

    [Flags] public enum NotificationType { NONE = 0 }
    public enum eNotificationRepeatInterval { NONE }

    public class CrossPlatformNotification
    {
        public class iOSSpecificProperties
        {
            public bool HasAction { get; set; }
            public string AlertAction { get; set; }
        }
        public class AndroidSpecificProperties
        {
            public string ContentTitle { get; set; }
            public string TickerText { get; set; }
            public string LargeIcon { get; set; }
        }
        public string AlertBody { get; set; }
        public DateTime FireDate { get; set; }
        public eNotificationRepeatInterval RepeatInterval { get; set; }
        public string SoundName { get; set; }
        public IDictionary UserInfo { get; set; }
        public iOSSpecificProperties iOSProperties { get; set; }
        public AndroidSpecificProperties AndroidProperties { get; set; }
    }

    public class NotificationService
    {
        public delegate void ReceivedLocalNotificationResponse(CrossPlatformNotification _notification);
#pragma warning disable CS0067, CS0414 // no OS launches the app from a notification or delivers one
        public static event ReceivedLocalNotificationResponse DidLaunchWithLocalNotificationEvent, DidReceiveLocalNotificationEvent;
#pragma warning restore CS0067, CS0414
        static readonly Dictionary<string, CrossPlatformNotification> s_Scheduled = new Dictionary<string, CrossPlatformNotification>();
        static NotificationType s_Types;
        static NotificationService()
        {
            EngineLoop.ResetHooks += () =>
            {
                s_Scheduled.Clear(); s_Types = NotificationType.NONE;
                DidLaunchWithLocalNotificationEvent = null; DidReceiveLocalNotificationEvent = null;
            };
        }

        public void RegisterNotificationTypes(NotificationType _notificationTypes) => s_Types = _notificationTypes;
        public NotificationType EnabledNotificationTypes() => s_Types;
        public void RegisterForRemoteNotifications() { }
        public void UnregisterForRemoteNotifications() { }
        public string ScheduleLocalNotification(CrossPlatformNotification _notification)
        {
            string id = Guid.NewGuid().ToString("N");
            s_Scheduled[id] = _notification;
            return id;
        }
        public void CancelLocalNotification(string _notificationID) { if (_notificationID != null) s_Scheduled.Remove(_notificationID); }
        public void CancelAllLocalNotification() => s_Scheduled.Clear();
        // Clears the ones already delivered (their fire date has passed and they don't repeat).
        public void ClearNotifications()
        {
            foreach (var id in s_Scheduled.Where(n => n.Value.FireDate <= DateTime.Now && n.Value.RepeatInterval == eNotificationRepeatInterval.NONE).Select(n => n.Key).ToList())
                s_Scheduled.Remove(id);
        }
    }
}
