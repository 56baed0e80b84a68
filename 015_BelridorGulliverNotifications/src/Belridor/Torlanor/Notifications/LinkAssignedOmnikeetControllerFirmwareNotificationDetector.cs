/*
 * Watches wireless links in the open project and raises a project notification about smart lamp
 * controller firmware. It runs only when Initialize found the internal-test flag on or firmware
 * auto-update off. After Initialize, every cached PegasusLink has its assigned-node collection
 * hooked. Adding a node whose smart lamp's fixture needs a firmware notice raises the event with a
 * link-assignment message. Separately, the UI-event methods record serial numbers of activated
 * lamps, and ShowNotificationOnUIEventIfNecessary raises the event once for each lamp not yet
 * recorded. Raising the event with no other subscribers attaches a static handler, which builds
 * the localized text and shows it under a per-project id.
 */
namespace Belridor.Gulliver.Notifications
{
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.CoreInfrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.FeatureFlagServiceProvider;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.Linq;

    public sealed class LinkAssignedOmnikeetControllerFirmwareNotificationDetector : IProjectNotificationDetector, IDisposable, IDomainObjectChangeListener
    {
        /// <summary>
        /// Filled with the project Guid and the detector's ProjectNotificationType, so each project
        /// gets its own notification id.
        /// </summary>
        private const string projectSpecificIdFormat = "Project#{0}#{1}";
        
        private readonly ObjectType[] objectTypesToWatch = new ObjectType[]{ ObjectType.PegasusLink };
        /// <summary>
        /// Serial numbers already seen as activated. A lamp triggers the UI-event notification only
        /// the first time it appears here. The set is never cleared in this class.
        /// </summary>
        private readonly HashSet<uint> omnikeetSerialNumbers = new HashSet<uint>();


        /// <summary>
        /// Chooses the localized text returned by GenerateNewMessage. It holds the enum default
        /// until a detection sets it.
        /// </summary>
        private LinkAssignedOmnikeetMessageLocation messageLocation;

        
        private bool isInitialized;

        public event EventHandler OnProjectNotificationDetected;

        public ProjectNotificationType ProjectNotificationType => ProjectNotificationType.LinkAssignedOmnikeetControllerFirmwareCheck;

        public Task Initialize()
        {
            if(isInitialized)
            {
                return Task.CompletedTask;
            }
            // The detector stays inactive unless the internal-test flag is on or firmware
            // auto-update is off. A later call can still activate it, because isInitialized stays
            // false.
            if(!FeatureFlagType.OctopusInternalTestSupport.IsFeatureFlagEnabled() && !ProjectNotificationHelper.IsCCXFirmwareAutoUpdateOff())
            {
                return Task.CompletedTask;
            }
            isInitialized = true;

            HookRequiredDomainObjectsChangeEvents();        

            return Task.CompletedTask;
        }

        public Task<string> GenerateNewMessage()
        {
            if (!isInitialized)
            {
                return Task.FromResult(string.Empty); 
            }
            // The enum value's I18NInformation attribute supplies the text.
            return Task.FromResult(BelridorEnum.GetValueString(messageLocation, typeof(I18NInformationAttribute), (CultureInfo)null));
        }

        public void HookDomainObjectChanged(IDomainObject domainObject)
        {
            if(domainObject is PegasusLink pegasusLink)
            {
                // Removing the handler first means repeated hooking never subscribes it twice.
                pegasusLink.ObservableAssignedLinkNodes.CollectionChanged -= LinkNodes_CollectionChanged;
                pegasusLink.ObservableAssignedLinkNodes.CollectionChanged += LinkNodes_CollectionChanged;
            }
        }

        public void CheckDomainObjectStateOnUIEvent() 
        {
            // After initialization, this runs only when the internal-test flag is off or
            // auto-update is off. This is the same guard as in
            // ShowNotificationOnUIEventIfNecessary.
            if(!isInitialized || (FeatureFlagType.OctopusInternalTestSupport.IsFeatureFlagEnabled() && !ProjectNotificationHelper.IsCCXFirmwareAutoUpdateOff()))
            {
                return;
            }

            // Seeds the set with lamps already activated, so ShowNotificationOnUIEventIfNecessary
            // reports only lamps activated after this call.
            ActivatedSmartLampsRequiringFWUInProject().ForEach(activatedSmartLamp => omnikeetSerialNumbers.Add(activatedSmartLamp.SerialNumber));
        }

        public void ShowNotificationOnUIEventIfNecessary()
        {
            if (!isInitialized || (FeatureFlagType.OctopusInternalTestSupport.IsFeatureFlagEnabled() && !ProjectNotificationHelper.IsCCXFirmwareAutoUpdateOff()))
            {
                return;
            }
            List<SmartLamp> activatedSmartLamps = new ();
            foreach (SmartLampBase activatedSmartLamp in ActivatedSmartLampsRequiringFWUInProject())
            {
                if (!omnikeetSerialNumbers.Contains(activatedSmartLamp.SerialNumber))
                {
                    activatedSmartLamps.Add((SmartLamp)activatedSmartLamp);
                }
                // Recording every lamp, new or not, means the next call reports only newer
                // activations.
                omnikeetSerialNumbers.Add(activatedSmartLamp.SerialNumber);
            }

            if (activatedSmartLamps.Any())
            {
                messageLocation = LinkAssignedOmnikeetMessageLocation.FromSyncBack;
                // The static handler is attached only when nothing else has subscribed.
                OnProjectNotificationDetected ??= OnProjectNotificationDetectedEvent;
                OnProjectNotificationDetected?.Invoke(this, EventArgs.Empty);
            }
        }

        public void ReHookDomainObjectChangedEvents()
        {
            if (!isInitialized)
            {
                return;
            }
            // Unhooks and then hooks again every link in the cache, so links added since
            // Initialize are covered and none are subscribed twice.
            UnHookRequiredDomainObjectsChangeEvents();
            HookRequiredDomainObjectsChangeEvents();
        }

        public void Dispose()
        {
            // Clearing the flag stops GenerateNewMessage and the UI-event checks, and lets
            // Initialize run again.
            isInitialized = false;
            UnHookRequiredDomainObjectsChangeEvents();
        }

        private static async void OnProjectNotificationDetectedEvent(object sender, EventArgs e)
        {
            if(sender == null)
            {
                return;
            }
            IProjectNotificationDetector projectNotificationDetector = (IProjectNotificationDetector)sender;
            string projectNotificationMessage =  await projectNotificationDetector.GenerateNewMessage();
            // Fetches the current project at event time, so the id reflects whichever project is
            // open then.
            string projectId = string.Format(projectSpecificIdFormat, Project.Fetch().Guid, projectNotificationDetector.ProjectNotificationType);
            await Singleton<GuiNotificationService>.Instance
                .ShowNotification(NotificationType.ProjectSpecific, projectId, projectNotificationMessage);
        }

        /// <summary>
        /// Lamps whose assigned fixture needs a firmware notice and whose serial number is
        /// activated, taken from the whole area tree of the project.
        /// </summary>
        private static List<SmartLampBase> ActivatedSmartLampsRequiringFWUInProject() =>
            Project.Fetch().GetRootArea().GetAllSmartLamps().Where(smartLamp => smartLamp.AssignedFixture.RequiresFirmwareUpdateNotification() && 
                                                                        smartLamp.SerialNumberState == SerialNumberState.Verified).ToList();

        private void LinkNodes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            bool isProjectNotificationDetected = false;
            if(e.Action == NotifyCollectionChangedAction.Add)
            {
                // Only additions and removals are handled. Other collection actions never raise
                // the event.
                isProjectNotificationDetected = HandleLinkNodeAddition(e.NewItems.OfType<LinkNode>());
            }
            else if(e.Action == NotifyCollectionChangedAction.Remove)
            {
                isProjectNotificationDetected = HandleLinkNodeRemoval(e.OldItems.OfType<LinkNode>());
            }

            if(isProjectNotificationDetected)
            {
                OnProjectNotificationDetected ??= OnProjectNotificationDetectedEvent;
                OnProjectNotificationDetected?.Invoke(this, EventArgs.Empty);
            }
        }

        private bool HandleLinkNodeAddition(IEnumerable<LinkNode> linkNodes)
        {
            bool isProjectNotificationDetected = false;
            foreach(LinkNode linkNode in linkNodes)
            {
                if(linkNode.BelridorParent is SmartLamp smartLamp && smartLamp.AssignedFixture.RequiresFirmwareUpdateNotification())
                {
                    // Hooks the link the node is assigned to, so further node changes on that link
                    // are also watched.
                    HookDomainObjectChanged(linkNode.LinkAssignedTo);
                    isProjectNotificationDetected = true;
                    // The last matching node sets the message, and any match raises the event once
                    // for the whole batch.
                    messageLocation = LinkAssignedOmnikeetMessageLocation.FromLinkAssignment;
                }
            }
            return isProjectNotificationDetected;
        }

        private bool HandleLinkNodeRemoval(IEnumerable<LinkNode> linkNodes)
        {
            bool isProjectNotificationDetected = false;
            foreach(LinkNode linkNode in linkNodes)
            {
                if(linkNode.BelridorParent is SmartLamp smartLamp && smartLamp.AssignedFixture.RequiresFirmwareUpdateNotification())
                {
                    // Removing a matching node unhooks its link. Removal never raises the event,
                    // since this always returns false.
                    UnHookDomainObjectChanged(linkNode.LinkAssignedTo);
                }
            }
            return isProjectNotificationDetected;
        }

        private void UnHookDomainObjectChanged(IDomainObject domainObject)
        {
            if(domainObject is PegasusLink pegasusLink)
            {
                pegasusLink.ObservableAssignedLinkNodes.CollectionChanged -= LinkNodes_CollectionChanged;
            }
        }

        private void HookRequiredDomainObjectsChangeEvents()
        {
            foreach(ObjectType objectType in objectTypesToWatch)
            {
                foreach(IDomainObject domainObject in CacheManager.GetAll(objectType))
                {
                    HookDomainObjectChanged(domainObject);
                }
            }
        }

        private void UnHookRequiredDomainObjectsChangeEvents()
        {
            foreach(ObjectType objectType in objectTypesToWatch)
            {
                foreach(IDomainObject domainObject in CacheManager.GetAll(objectType))
                {
                    UnHookDomainObjectChanged(domainObject);
                }
            }
        }

    }
}
