/*
 * Removes a communication link and what is attached to it: switch legs, sensors and directly
 * assigned devices are deleted first, with reasons that depend on whether the link has an owner
 * link node. After that, either the owning device is dropped, provided no other live link of it
 * still carries objects and it is not on an Ethernet connection, or, for a link without an owner,
 * the link itself is dropped. Platform types for the log entries come from the processor or
 * enclosure above the link node, or from the link type for owner-less links.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Linq;
using System.Threading;

namespace Belridor.Gulliver.AthenaMigration
{
    internal static class LinkHelper
    {
        #region Methods

        internal static void Delete(Link link, Action<Exception> ExceptionHandler, Action<IAthenaMigrationLogItem> MessageLogger, CancellationToken cancellationToken)
        {
            if (link != null)
            {
                ProjectDomainObjectBase owner = null;
                // Read first, while the link node and its parents are still in place.
                var toolboxPlatformTypes = GetToolboxPlatformTypes(link);

                if (!cancellationToken.IsCancellationRequested)
                {
                    var linkNode = link.GetOwnerLinkNode();
                    if (linkNode != null)
                    {                        
                        // The owner is normally two levels above the link node. For a third-party
                        // panel enclosure it is the link node's direct parent instead, so the
                        // later owner deletion targets that parent and not the panel.
                        owner = linkNode.BelridorParent.BelridorParent as ProjectDomainObjectBase;

                        if (owner is Enclosure enclosure && enclosure.IsThirdPartyPanel)
                        {
                            owner = linkNode.BelridorParent as ProjectDomainObjectBase;
                        }
                    }
                    
                    // An owned link gives the processor reasons, and a
                    // stand-alone link gives the stand-alone reasons. Each list is copied before
                    // its items are deleted.
                    link.GetAssignedSwitchLegsOnLink().ToList().ForEach(obj => SwitchlegHelper.Delete(obj, ExceptionHandler, MessageLogger, cancellationToken, linkNode != null ? ActionReasonType.ProcessorLinkTypeNotsupportedForLoads : ActionReasonType.LoadOnStandAloneLinkNotSupported, toolboxPlatformTypes));
                    link.GetAssignedSensorsOnLink(SensorTypes.None).ToList().ForEach(obj => SensorHelper.Delete(obj, ExceptionHandler, MessageLogger, cancellationToken, linkNode != null ? ActionReasonType.ProcessorNotSupported : ActionReasonType.StandAloneLinkNotSupported, toolboxPlatformTypes));
                    link.GetDirectAssignedDevices().Where(device => !device.IsDeleted).ToList().ForEach(device => { 
                    var deviceOwner = device.BelridorParent as ProjectDomainObjectBase;
                        // A device is left alone when its parent is not a ProjectDomainObjectBase
                        // or is on an Ethernet connection.
                        if (deviceOwner != null && !deviceOwner.IsConnectedOnEthernetConnection)
                        {
                            var thirdPartyPanel = deviceOwner as Enclosure;
                            var controlStation =  deviceOwner as ControlStation;
                            // A live third-party panel or control station loses only this device;
                            // any other parent is deleted as a whole.
                            if ((thirdPartyPanel != null && !thirdPartyPanel.IsDeleted && thirdPartyPanel.IsThirdPartyPanel)
                            || (controlStation != null && !controlStation.IsDeleted))
                            {
                                DeviceHelper.Delete(device, ExceptionHandler, MessageLogger, cancellationToken, linkNode != null ? ActionReasonType.ProcessorNotSupported : ActionReasonType.StandAloneLinkNotSupported, toolboxPlatformTypes);
                            }
                            else
                            {
                                DeviceHelper.Delete(deviceOwner, ExceptionHandler, MessageLogger, cancellationToken, linkNode != null ? ActionReasonType.ProcessorNotSupported : ActionReasonType.StandAloneLinkNotSupported, toolboxPlatformTypes);
                            }
                        }
                    });


                }

                // Skipped if the steps above already deleted the link.
                if (!cancellationToken.IsCancellationRequested && !link.IsDeleted)
                {
                    try
                    {
                        // With an owner, the link is not dropped here. The owner is deleted only
                        // if it is live, not on Ethernet, and has no other live link with assigned
                        // objects. For example, a second populated link keeps the owner, while an
                        // empty second link does not.
                        if (owner != null)
                        {
                            var links = owner.GetLinksAssignedTo().Where(l => l != link && !l.IsDeleted && l.GetAllAssignedObjects().Any());
                            if (!owner.IsDeleted && !links.Any() && !owner.IsConnectedOnEthernetConnection)
                            {
                                DeviceHelper.Delete(owner, ExceptionHandler, MessageLogger, cancellationToken, ActionReasonType.ProcessorNotSupported, toolboxPlatformTypes);
                            }
                        }
                        else
                        {
                            // A stand-alone link is logged as StandAloneLinkNotSupported, and the
                            // entry is sent only after Delete returns.
                            var logItem = new AthenaMigrationLogItem(link.ObjectType, link.Name, ActionType.Drop, ActionReasonType.StandAloneLinkNotSupported, toolboxPlatformTypes);
                            link.Delete();
                            MessageLogger?.Invoke(logItem);
                        }
                    }
                    catch (Exception ex)
                    {
                        if (ExceptionHandler != null)
                        {
                            ExceptionHandler(ex);
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns None when nothing matches. For a processor's link node, the processor's parent
        /// must be an Enclosure, or the cast throws InvalidCastException. A third-party panel
        /// reports the processor's platform types, and any other enclosure reports its own.
        /// </summary>
        private static ToolboxPlatformTypes GetToolboxPlatformTypes(Link link)
        {
            var toolboxPlatformTypes = ToolboxPlatformTypes.None;
            var linkNode = link.GetOwnerLinkNode();
            
            if (linkNode != null)
            {                
                if (linkNode.BelridorParent is Processor processor)
                {
                    var enclosure = (Enclosure)processor.BelridorParent;
                    if (enclosure.IsThirdPartyPanel)
                    {
                        toolboxPlatformTypes = processor.ModelInfo.ToolboxPlatformTypes;
                    }
                    else
                    {
                        toolboxPlatformTypes = enclosure.ModelInfo.ToolboxPlatformTypes;
                    }
                }
            }
            else if (link.LinkInfo.LinkType.IsOwnerLess())
            {
                toolboxPlatformTypes = GetToolboxPlatformTypesForOwnerLessLinkType(link.LinkInfo.LinkType);
            }

            return toolboxPlatformTypes;
        }

        /// <summary>
        /// Maps the owner-less link types to their platforms, StandAloneQS to StandaloneQS and PRGQS to myRoomPrime; every other link type gives None.
        /// </summary>
        private static ToolboxPlatformTypes GetToolboxPlatformTypesForOwnerLessLinkType(LinkType linkType)
        {
            var toolboxPlatformType = ToolboxPlatformTypes.None;

            if (linkType.IsOwnerLess())
            {
                switch (linkType)
                {
                    case LinkType.StandAloneQS:
                        toolboxPlatformType = ToolboxPlatformTypes.StandaloneQS;
                        break;
                    case LinkType.PRGQS:
                        toolboxPlatformType = ToolboxPlatformTypes.myRoomPrime;
                        break;
                    default:
                        break;
                }
            }

            return toolboxPlatformType;
        }

        #endregion Methods
    }
}
