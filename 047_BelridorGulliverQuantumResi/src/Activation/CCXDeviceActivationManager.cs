/*
 * Deactivates a device on a link by finding the link's parent processor and the device's numeric
 * id, then asking the ICCXDeviceLeapRequestHandler from the service locator to unaddress it. On
 * success, the calling display gets an empty LeapCommandResponse. A missing processor or an id of
 * 0 is logged instead, and the method returns false without sending any request. The serial number
 * and interface address parameters are not read.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.ModelViews;
using Belridor.Services.Core.LAPFramework;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.QuantumResi.Activate;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Activation
{
    [BelridorLogging]
    public class CCXDeviceActivationManager : ICCXDeviceActivationManager
    {
        /// <summary>
        /// Deactivates a CCX device on a link.
        /// </summary>
        /// <param name="link">The link model view.</param>
        /// <param name="serialNumber">The serial number.</param>
        /// <param name="deviceModelView">The activatable object model view of device.</param>
        /// <param name="interfaceAddress">The interface address.</param>
        /// <param name="callingDisplay">The calling display.</param>
        /// <returns><c>true</c> if successful; otherwise, <c>false</c>.</returns>
        public bool DeactivateCCXDeviceOnLink(LinkNodeModelView link, uint serialNumber, IActivatableObjectModelView deviceModelView, byte interfaceAddress, ILeapCommandReceiver callingDisplay)
        {
            var isDeactivated = false;
            // Only a link whose parent is a ProcessorModelView can be worked on; any other parent,
            // or none, takes the warning branch and returns false.
            var processorModelView = link.ParentModelView as ProcessorModelView;
            if (processorModelView != null)
            {
                var activatableObjectId = GetActivatableObjectId(deviceModelView);
                // GetActivatableObjectId returns 0 when the device is neither a smart lamp nor a
                // DeviceModelViewBase, so 0 means no usable id.
                if (activatableObjectId > 0)
                {
                    isDeactivated = ServiceLocator.Instance.Get<ICCXDeviceLeapRequestHandler>().UnaddressCCXDeviceOnLink(processorModelView, activatableObjectId);
                    if (isDeactivated)
                    {
                        // The empty response only notifies the display; it is not called when the
                        // handler reports failure.
                        callingDisplay.LeapCommandReceived(new LeapCommandResponse());
                    }
                }
                else
                {
                    Log.LogError("{MethodName}, device Id is not correct", nameof(DeactivateCCXDeviceOnLink));
                }
            }
            else
            {
                Log.LogWarning("{MethodName}, Link {LinkId} not associated with processor", nameof(DeactivateCCXDeviceOnLink), link.LinkAssignedTo.Id);
            }
            return isDeactivated;
        }

        /// <summary>
        /// Smart lamps are tested first. A null device or any other IActivatableObjectModelView
        /// type gives 0, which the caller rejects.
        /// </summary>
        private uint GetActivatableObjectId(IActivatableObjectModelView device)
        {
            uint activatableObjectId = 0;
            var smartLamp = device as SmartLampModelView;
            if (smartLamp != null)
            {
                activatableObjectId = smartLamp.Id;
            }
            else
            {
                var cca = device as DeviceModelViewBase;
                if (cca != null)
                {
                    activatableObjectId = cca.Id;
                }
            }
            return activatableObjectId;
        }

        private static ILogger<CCXDeviceActivationManager> Log => BelridorLogging<CCXDeviceActivationManager>.Log;
    }
}
