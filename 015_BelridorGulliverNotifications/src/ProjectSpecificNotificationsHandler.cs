/*
 * Tracks warnings for the loaded project under ids of the form Project#{guid}#{type}. Initialize
 * subscribes to the project-loaded and close-project events and hides any project warnings still
 * held by the manager. On load, each detector whose warning the user has not cleared is
 * initialized, subscribed and kept, and its first message, if there is one, is unhidden. Later
 * detections from a kept detector regenerate the message and show it again. On close, the
 * project's warnings are hidden, the stored Guid is reset and the detectors are disposed and
 * dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.Notifications;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.Notifications
{
	public class ProjectSpecificNotificationsHandler : IProjectSpecificNotificationsHandler
	{
		/// <summary>
		/// Passing empty strings for the guid or type turns this format into prefixes that are
		/// matched with Contains.
		/// </summary>
		private const string projectSpecificIdFormat = "Project#{0}#{1}";

		/// <summary>
		/// Set on load and reset to Guid.Empty on close; the detection handler reads it to build
		/// ids.
		/// </summary>
		private Guid projectGUID;

		/// <summary>
		/// Holds only the detectors active for the open project; filled on load and emptied on
		/// close.
		/// </summary>
		private readonly List<IProjectNotificationDetector> projectNotificationDetectors;

		private readonly INotificationManager notificationManager;

		public ProjectSpecificNotificationsHandler(INotificationManager notificationManager)
		{
			this.projectNotificationDetectors = new List<IProjectNotificationDetector>();
			this.notificationManager = notificationManager;
		}

		public void Initialize()
		{
			Singleton<ServiceLocator>.Instance.GetEventMessenger().SubscribeToUICommunicationEvent<UICommunicationEvent>(this, new Action<UICommunicationEventArgs>(OnProjectOpen), UICommunicationType.ProjectLoaded);
			Singleton<ServiceLocator>.Instance.GetEventMessenger().SubscribeToUICommunicationEvent<UICommunicationEvent>(this, new Action<UICommunicationEventArgs>(OnProjectClose), UICommunicationType.CloseProject);

			// First Hiding notifications that may exist already in Notifications dictionary as backup 
			string idWithoutNotificationTypeAndGuid = string.Format(projectSpecificIdFormat, string.Empty, string.Empty);
			// With both parts empty the format gives "Project##"; cutting the last two characters
			// leaves "Project", so every key containing that word gets hidden.
			string allProjectNotifications = idWithoutNotificationTypeAndGuid.Substring(0, idWithoutNotificationTypeAndGuid.Length - 2); // Ignoring #'s
			notificationManager.HideNotification(notificationManager.Notifications.Keys.Where(id => id.Contains(allProjectNotifications)));
		}

		public IDomainObjectChangeListener GetDomainObjectChangeListener(ProjectNotificationType projectNotificationType)
		{
			// Returns null when no active detector has that type, including a type skipped because
			// its warning was cleared, or when the detector is not a change listener.
			return projectNotificationDetectors.Find(detector => detector.ProjectNotificationType == projectNotificationType) as IDomainObjectChangeListener;
		}

		/// <summary>
		/// Builds new detector instances on every call, so each project load starts with fresh
		/// detectors.
		/// </summary>
		public virtual List<IProjectNotificationDetector> GetAllProjectNotificationDetectors()
		{
			// IMPORTANT - ADD_NEW_PROJECT_NOTIFICATION_ALERT_LOOK_HERE
			return new List<IProjectNotificationDetector>()
			{
				new ModifiedHalogenDimCurveFirmwareUpdateNotificationDetector(),
				new LinkAssignedOmnikeetControllerFirmwareNotificationDetector()
			};
		}

		protected internal virtual Guid GetProjectGuid()
		{
			return Project.Fetch().Guid;
		}

		private async void OnProjectOpen(UICommunicationEventArgs args)
		{
			projectGUID = GetProjectGuid();

			// The prefix Project#{guid}# matches every stored warning of this project.
			string notificationIdWithoutNotificationType = string.Format(projectSpecificIdFormat, projectGUID, string.Empty);
			IEnumerable<NotificationUIData> notificationDatas = notificationManager.Notifications
				.Where(n => n.Key.Contains(notificationIdWithoutNotificationType)).Select(n => n.Value);
			// check all if notification have been added.
			foreach (var projectNotificationDetector in GetAllProjectNotificationDetectors())
			{
				string notificationIdWithNotificationType = string.Format(projectSpecificIdFormat, projectGUID, projectNotificationDetector.ProjectNotificationType);
				NotificationUIData notificationData = notificationDatas.FirstOrDefault(n => n.MessageId == notificationIdWithNotificationType);
				// A warning the user cleared stays cleared: its detector is never initialized,
				// subscribed or kept for this project.
				if (notificationData != null && notificationData.Status == NotificationStatusType.Cleared)
				{
					continue;
				}
				// Initialization is awaited before subscribing, so detections are only handled
				// from an initialized detector.
				await projectNotificationDetector.Initialize();

				projectNotificationDetector.OnProjectNotificationDetected += OnProjectNotificationDetectedEvent;

				projectNotificationDetectors.Add(projectNotificationDetector);

				string notificationMessage = await projectNotificationDetector.GenerateNewMessage();
				// An empty message means there is nothing to report yet, but the detector stays
				// subscribed for later detections.
				if (string.IsNullOrEmpty(notificationMessage))
				{
					continue;
				}

				notificationManager.UnhideNotification(notificationIdWithNotificationType, notificationMessage);
			}
		}

		private async void OnProjectNotificationDetectedEvent(object sender, System.EventArgs e)
		{
			if (sender == null)
			{
				return; // This condition can happen only if event subscriber call accidentally
			}
			// Senders are expected to be detectors; any other non-null sender makes this cast
			// throw.
			IProjectNotificationDetector projectNotificationDetizrtor = (IProjectNotificationDetector)sender;
			string notificationMessage = await projectNotificationDetizrtor.GenerateNewMessage();
			// Uses the stored Guid, so a detection raised after close builds an id containing
			// Guid.Empty.
			string notificationId = string.Format(projectSpecificIdFormat, projectGUID, projectNotificationDetizrtor.ProjectNotificationType);
			await Singleton<GuiNotificationService>.Instance.ShowNotification(NotificationType.ProjectSpecific, notificationId, notificationMessage, null);
		}

		private void OnProjectClose(UICommunicationEventArgs args)
		{
			// Hide the notifications with this project's id
			string projectGuidString = string.Format(projectSpecificIdFormat, projectGUID, string.Empty);
			var projectNotificationIds = notificationManager.Notifications.Keys.Where(id => id.Contains(projectGuidString));
			notificationManager.HideNotification(projectNotificationIds);

            /* Set Default value - The Notification are not repoted anymore once
               a different project has been opened */
            projectGUID = Guid.Empty;

			// Each kept detector is disposed before the list is cleared, so the next load tracks
			// only newly created detectors.
			foreach (IProjectNotificationDetector projectNotificationDetector in projectNotificationDetectors)
			{
				projectNotificationDetector.Dispose();
			}

            projectNotificationDetectors.Clear();
        }
	}
}
