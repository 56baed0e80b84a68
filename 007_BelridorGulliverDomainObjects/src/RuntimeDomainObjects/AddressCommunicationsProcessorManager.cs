/*
 * Keeps one AddressCommunicationsProcessor per processor and link number and routes addressing
 * calls to it, so each link has its own busy flag and reply-matching state. Addressing-mode,
 * go-to-level and deactivate requests create the per-link instance on first use. Flash requests
 * and busy queries use only an existing instance and otherwise return false. Unregistering
 * unsubscribes and discards the link's instance, then removes the processor entry once its last
 * link is gone, so a later request starts fresh.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    #region AddressCommunicationsProcessorManager

    [BelridorLogging]
    public class AddressCommunicationsProcessorManager : Singleton<AddressCommunicationsProcessorManager>
    {
        #region Properties
        private static ILogger<AddressCommunicationsProcessorManager> Log => BelridorLogging<AddressCommunicationsProcessorManager>.Log;
        /// <summary>
        /// The outer key is the processor and the inner key is the one-based link number as passed
        /// by callers; entries appear on the first creating request and vanish in
        /// UnregisterForCommandReceivedEvent.
        /// </summary>
        private Dictionary<Processor, Dictionary<byte, AddressCommunicationsProcessor>> addressCommunicationsProcessors = new Dictionary<Processor, Dictionary<byte, AddressCommunicationsProcessor>>();

        #endregion
        #region Methods

        /// <summary>
        /// Private, so callers cannot create their own instances.
        /// </summary>
        private AddressCommunicationsProcessorManager()
        {
        }

        public bool RequestEnterOrExitAddressingModeCommand(Processor processor, byte linkNumber, DeviceLinkAddressingModeCommand.AddressingModeState enterOrExit, ICommandReceiver controlToUpdate)
        {
            return this.GetAddressCommunicationsProcessor(processor, linkNumber).RequestEnterOrExitAddressingModeCommand(processor, linkNumber, enterOrExit, controlToUpdate);
        }

        /// <summary>
        /// Besides unsubscribing, this discards the link's state, including any request still
        /// awaiting a reply. An unknown processor or link is only logged.
        /// </summary>
        public void UnregisterForCommandReceivedEvent(Processor processor, byte linkNumber)
        {
            if (addressCommunicationsProcessors.ContainsKey(processor) && addressCommunicationsProcessors[processor].ContainsKey(linkNumber))
            {
                addressCommunicationsProcessors[processor][linkNumber].UnregisterForCommandReceivedEvent();
                addressCommunicationsProcessors[processor].Remove(linkNumber);
                // Drops the processor's entry once it has no links left, so the outer dictionary
                // never keeps an empty inner map.
                if (addressCommunicationsProcessors[processor].Values.Count == 0)
                {
                    addressCommunicationsProcessors.Remove(processor);
                }
            }
            else
            {
                Log.LogInformation("UnregisterForCommandReceivedEvent called for processor {ProcessorName} but its processor is not found", processor.Name);
            }
        }

        /// <summary>
        /// Returns false when no instance exists for the link, since nothing can be pending there.
        /// </summary>
        public bool IsAnyOtherCommandInProgress(Processor processor, byte linkNumber)
        {
            bool isAnyOtherCommandInProgress = false;
            if (addressCommunicationsProcessors.ContainsKey(processor) && addressCommunicationsProcessors[processor].ContainsKey(linkNumber))
            {
                isAnyOtherCommandInProgress = addressCommunicationsProcessors[processor][linkNumber].IsAnyOtherCommandInProgress();
            }
            return isAnyOtherCommandInProgress;
        }

        /// <summary>
        /// Does not create an instance, so flashing on a link with no earlier addressing-mode,
        /// level or deactivate request, or one that has been unregistered, returns false without
        /// sending.
        /// </summary>
        public bool StartFlashingDevice(Processor processor, byte linkNumber, uint serialNumber)
        {
            bool requestSucceeded = false;
            if (addressCommunicationsProcessors.ContainsKey(processor) && addressCommunicationsProcessors[processor].ContainsKey(linkNumber))
            {
                requestSucceeded = addressCommunicationsProcessors[processor][linkNumber].StartFlashingDevice(processor, linkNumber, serialNumber);
            }
            return requestSucceeded;
        }

        public bool StopFlashingDevice(Processor processor, byte linkNumber, uint serialNumber)
        {
            bool requestSucceeded = false;
            if (addressCommunicationsProcessors.ContainsKey(processor) && addressCommunicationsProcessors[processor].ContainsKey(linkNumber))
            {
                requestSucceeded = addressCommunicationsProcessors[processor][linkNumber].StopFlashingDevice(processor, linkNumber, serialNumber);
            }
            return requestSucceeded;
        }
        /// <summary>
        /// Creates the link's instance if it is missing; the level command itself ignores that
        /// instance's busy flag.
        /// </summary>
        public bool RequestGoToLevelCommand(Processor processor, byte linkNumber, ProjectDomainObjectBase device, double level)
        {
            return this.GetAddressCommunicationsProcessor(processor, linkNumber).RequestGoToLevelCommand(device, level);
        }
        /// <summary>
        /// Link address 255 makes the per-link processor treat this as deactivation and accept only
        /// a reply carrying the exact serial.
        /// </summary>
        public bool DeactivateDevice(Processor processor, byte linkNumber, uint serialNumber, IActivatableObject device, ICommandReceiver controlToUpdate)
        {
            return this.GetAddressCommunicationsProcessor(processor, linkNumber).AssignOrUnassignDevice(processor, linkNumber, serialNumber, 255, device, controlToUpdate);
        }

        /// <summary>
        /// Looks up or creates the per-link instance; the two creating branches differ only in
        /// whether the processor's inner dictionary already exists. A new instance starts with no
        /// request in progress.
        /// </summary>
        private AddressCommunicationsProcessor GetAddressCommunicationsProcessor(Processor processor, byte linkNumber)
        {
            if (addressCommunicationsProcessors.ContainsKey(processor))
            {
                if (addressCommunicationsProcessors[processor].ContainsKey(linkNumber))
                {
                    return addressCommunicationsProcessors[processor][linkNumber];
                }
                else
                {
                    AddressCommunicationsProcessor acp = new AddressCommunicationsProcessor();
                    addressCommunicationsProcessors[processor].Add(linkNumber, acp);
                    return acp;
                }
            }
            else
            {
                AddressCommunicationsProcessor acp = new AddressCommunicationsProcessor();
                Dictionary<byte, AddressCommunicationsProcessor> temp = new Dictionary<byte, AddressCommunicationsProcessor>();
                temp.Add(linkNumber, acp);
                addressCommunicationsProcessors.Add(processor, temp);
                return acp;
            }
        }
        #endregion
    }
    #endregion
}
