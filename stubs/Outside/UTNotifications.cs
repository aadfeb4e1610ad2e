// Stand-in for the UTNotifications plugin, the phone's local notification service:
// keeps what is scheduled (until cancelled) in memory; nothing is shown.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UTNotifications
{
    public abstract class Manager
    {
        private static Manager instance;

        public static Manager Instance
        {
            get
            {
                if (instance == null)
                    instance = new LocalManager();
                return instance;
            }
        }

        // Drops the service's state: nothing scheduled.
        public static void Reset()
        {
            instance = null;
        }

        public abstract bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false);
        public abstract void ScheduleNotification(int triggerInSeconds, string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null, int badgeNumber = -1, ICollection<Button> buttons = null);
        public abstract void CancelNotification(int id);
        public abstract void SetBadge(int bandgeNumber);

        // Pending notifications in the order they were scheduled.
        public abstract ReadOnlyCollection<ScheduledNotification> Scheduled { get; }

        public ScheduledNotification Find(int id)
        {
            foreach (ScheduledNotification n in Scheduled)
            {
                if (n.Id == id)
                    return n;
            }
            return null;
        }
    }

    public class ScheduledNotification
    {
        public int Id { get; private set; }
        public int Seconds { get; private set; }
        public string Title { get; private set; }
        public string Text { get; private set; }
        public string Profile { get; private set; }

        public ScheduledNotification(int id, int seconds, string title, string text, string profile)
        {
            Id = id;
            Seconds = seconds;
            Title = title;
            Text = text;
            Profile = profile;
        }
    }

    // A button shown under a notification.
    public class Button
    {
    }

    internal sealed class LocalManager : Manager
    {
        private readonly List<ScheduledNotification> scheduled = new List<ScheduledNotification>();
        public override ReadOnlyCollection<ScheduledNotification> Scheduled
        {
            get { return scheduled.AsReadOnly(); }
        }

        public override bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
        {
            return true;
        }

        // Scheduling an id that is already pending replaces it.
        public override void ScheduleNotification(int triggerInSeconds, string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null, int badgeNumber = -1, ICollection<Button> buttons = null)
        {
            // userData, badgeNumber and buttons are dropped here, while the plugin attaches them
            // to the notification it posts.
            CancelNotification(id);
            scheduled.Add(new ScheduledNotification(id, triggerInSeconds, title, text, notificationProfile));
        }

        public override void CancelNotification(int id)
        {
            scheduled.RemoveAll(n => n.Id == id);
        }

        /// <summary>
        /// Does nothing in this stub. The plugin sets the app icon's badge number.
        /// </summary>
        public override void SetBadge(int bandgeNumber)
        {
        }
    }
}
