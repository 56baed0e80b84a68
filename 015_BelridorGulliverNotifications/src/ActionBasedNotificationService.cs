/*
 * Maps action keys to the IDs of notices waiting on them. When a tagged control reports a click
 * with a matching key, it hands those IDs to NotificationManager to publish. The map is filled per
 * notice through AddTriggers, or rebuilt from NotificationManager's current notices by
 * RefreshAllTriggers, and shrinks through RemoveTriggers or Clear. A single service is created
 * lazily by the resolver and subscribes to PreviewMouseDownBehavior clicks in its constructor.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.UIFramework.WpfCore.ActionParsing;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Notifications
{
    [BelridorLogging]
    public class ActionBasedNotificationService : IActionBasedNotificationService
    {
        #region Singleton

        public static IActionBasedNotificationService Instance => NotificationUIServiceResolver.ResolveNotificationUIService();
        /// <summary>
        /// Replacing the resolver changes what Instance returns, because each resolver builds and
        /// caches its own service.
        /// </summary>
        public static IActionBasedNotificationServiceResolver NotificationUIServiceResolver { get; set; } = new ActionBasedNotificationServiceResolver();

        #endregion

        internal ActionBasedNotificationService()
        {
            actionTriggers = new ConcurrentDictionary<string, HashSet<string>>();
            PreviewMouseDownBehavior.Instance.ActionEvent -= OnMouseEvent;
            PreviewMouseDownBehavior.Instance.ActionEvent += OnMouseEvent;
        }

        public void RefreshAllTriggers()
        {
            // The map is rebuilt from scratch. Only non-email notices that are shown and active
            // get triggers, so notices in any other status stop reacting to clicks.
            actionTriggers.Clear();
            foreach (var noti in NotificationManager.Instance.Notifications.Values.Where(noti => noti.DisplayType != NotificationDisplayType.Email
                                                                                                 && noti.Status == NotificationStatusType.Shown
                                                                                                 && noti.IsActive))
            {
                AddTriggers(noti.MessageId, noti.ActionTriggers);
            }
        }

        public void AddTriggers(string messageId, string[] triggers)
        {
            // Null or empty trigger lists are ignored. Adding the same ID twice under one key
            // leaves a single entry, since the set drops duplicates.
            if (triggers != null && triggers.Any())
            {
                foreach (var key in triggers)
                {
                    AddToTrigger(key, messageId);
                }
            }
        }

        public void RemoveTriggers(string messageId, string[] triggers)
        {
            if (triggers != null && triggers.Any())
            {
                foreach (var key in triggers)
                {
                    if (actionTriggers.TryGetValue(key, out var triggersForKey))
                    {
                        triggersForKey.Remove(messageId);
                        // Example: a key maps to {A, B}. Removing A leaves {B}, and removing B
                        // drops the key, so later clicks carrying it are ignored.
                        if (!triggersForKey.Any())
                        {
                            actionTriggers.TryRemove(key, out _);
                        }
                    }
                }
            }
        }

        private void AddToTrigger(string key, string id)
        {
            var triggersForKey = actionTriggers.GetOrAdd(key, _ => new HashSet<string>());
            lock (triggersForKey)
            {
                triggersForKey.Add(id);
            }
        }

        public void Clear()
        {
            actionTriggers.Clear();
        }

        private void OnMouseEvent(object sender, string key)
        {
            // Keys with no registered notices are ignored silently, and no log entry is written.
            if (actionTriggers.TryGetValue(key, out var ids))
            {
                Log.LogInformation("Action performed: {ActionKey}", key);
                NotificationManager.Instance.PublishNotificationEvent(this, ids);
            }
        }

        private readonly ConcurrentDictionary<string, HashSet<string>> actionTriggers;

        private static ILogger<ActionBasedNotificationService> Log => BelridorLogging<ActionBasedNotificationService>.Log;
    }

    public class ActionBasedNotificationServiceResolver : IActionBasedNotificationServiceResolver
    {
        public IActionBasedNotificationService ResolveNotificationUIService()
        {
            // The lock stops two concurrent first calls from each building a service.
            lock (syncLock)
            {
                if (notificationUIServce == null)
                {
                    notificationUIServce = new ActionBasedNotificationService();
                }
            }

            return notificationUIServce;
        }

        private static readonly object syncLock = new ();
        private IActionBasedNotificationService notificationUIServce = null;
    }
}
