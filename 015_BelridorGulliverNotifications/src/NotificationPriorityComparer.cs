/*
 * Orders notification ids by their stored WeightedPriority, lower first, and breaks ties by
 * message id; an id missing from the manager compares as equal.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.Notifications
{
    public class NotificationPriorityComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            if (NotificationManager.Instance.Notifications.TryGetValue(x, out var notification1) &&
                NotificationManager.Instance.Notifications.TryGetValue(y, out var notification2))
            {
                if (notification1.WeightedPriority == notification2.WeightedPriority)
                {
                    return notification1.MessageId.CompareTo(notification2.MessageId);
                }
                else
                {
                    // Example: priorities 3 and 5 give -2, so the first id sorts earlier.
                    return notification1.WeightedPriority - notification2.WeightedPriority;
                }
            }

            return 0;
        }
    }
}
