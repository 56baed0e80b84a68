/*
 * Summarises the replies from a set of processors into one response state and exposes any
 * processor whose physical type does not match its configured type. State is either given directly
 * or derived from a map of processors to reported firmware info, where null means no reply.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    public class ProcessorsResponse
    {
        private DeviceResponseStateEnum processorResponseStateEnum;
        private Dictionary<Processor, ProcessorFirmwareInfo> processorsFirmwareInfo;

        public ProcessorsResponse(DeviceResponseStateEnum processorResponseState)
        {
            processorResponseStateEnum = processorResponseState;
            processorsFirmwareInfo = new Dictionary<Processor, ProcessorFirmwareInfo>();
        }

        /// <summary>
        /// Decides the state in priority order; a type mismatch outranks any reply pattern. An
        /// empty map has no mismatch, and All on no values is true, so it gives ResponseReceived.
        /// </summary>
        public ProcessorsResponse(Dictionary<Processor, ProcessorFirmwareInfo> processorDeviceInfos)
        {
            processorsFirmwareInfo = processorDeviceInfos;
            if (NotMatchingProcessorPair.Key != null)
            {
                processorResponseStateEnum = DeviceResponseStateEnum.NotMatching;
            }
            else if (processorDeviceInfos.Values.All(processorFirmwareInfo => processorFirmwareInfo != null))
            {
                // Every processor replied, for example two processors both with info.
                processorResponseStateEnum = DeviceResponseStateEnum.ResponseReceived;
            }
            else if (processorDeviceInfos.Values.All(processorFirmwareInfo => processorFirmwareInfo == null))
            {
                processorResponseStateEnum = DeviceResponseStateEnum.ResponseTimedOut;
            }
            else
            {
                // Some replied and some did not, for example one with info and one with null.
                processorResponseStateEnum = DeviceResponseStateEnum.PartialResponse;
            }
        }

        public DeviceResponseStateEnum ProcessorResponseStateEnum
        {
            get { return processorResponseStateEnum; }
        }

        public Dictionary<Processor, ProcessorFirmwareInfo> ProcessorsFirmwareInfo
        {
            get { return processorsFirmwareInfo; }
        }

        /// <summary>
        /// Rescans the map on every read; with no mismatch FirstOrDefault gives a pair whose Key
        /// and Value are null.
        /// </summary>
        public KeyValuePair<Processor, ProcessorFirmwareInfo> NotMatchingProcessorPair
        {
            get { return processorsFirmwareInfo.FirstOrDefault(processorInfo => !processorInfo.Key.IsProcessorTypeCompatible(processorInfo.Value)); }
        }

        public string NotMatchingGUIProcessorTypeName
        {
            get
            {
                return NotMatchingProcessorPair.Key

                 == null
                 ? string.Empty
                 : NotMatchingProcessorPair.Key.DeviceClassType.GetDisplayValue();
            }
        }

        public string NotMatchingPhysicalProcessorTypeName
        {
            get
            {
                // Guards on the reported info, since a mismatched processor can have a null value.
                return NotMatchingProcessorPair.Value == null
                           ? string.Empty
                           : NotMatchingProcessorPair.Value.DeviceHardwareInformation.DeviceClassType.GetDisplayValue();
            }
        }
    }
}
