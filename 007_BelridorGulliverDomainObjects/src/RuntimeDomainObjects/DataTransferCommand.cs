/*
 * Builds lighting-processor commands as DataTransferCommand objects and runs them through the
 * runtime server's device command server. Each command pairs a command type with an optional
 * payload byte array and the processors or systems it targets. Static factories lay out
 * fixed-offset binary payloads and choose one of several constructors: some store processor ids,
 * some store system ids, and only the private payload constructors check their inputs. When only
 * processor ids are given, SystemIds derives system ids through ProcessorToSystemMap on first read
 * and caches them. Execute checks the cancellation token before and after the server call. On a
 * failed result, Execute asks the connection validator to re-test the targeted processors and
 * systems.
 */
using Belridor.Gulliver.CoreInfrastructure;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using Belridor.Gulliver.DomainObjects.FirmwareUpdate;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects.BallastAddressing;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ProcessorInformation;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.RuntimeServerProxy;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    /// <summary>
    /// DataTransferCommand
    /// </summary>
    [Serializable]
    public class DataTransferCommand : IDataTransferCommand
    {
        /// <summary>
        /// Flag bytes written only by CreateRFDeviceLinkAddressingModeCommand, at offsets 7, 10 and
        /// 11 of its 12-byte payload. They are fixed values and do not depend on any argument.
        /// </summary>
        private const byte validRemoteAddressingFlag = 0x01;
        private const byte accessInaccessibleDevicesOnly = 0x02;
        private const byte fullAccelerationDiscoveryOption = 0xFF;
        /// <summary>
        /// Set only by CreateFirmwareUploadCommand through an object initializer, which can reach
        /// this private field because the factory runs inside the class. Every other command leaves
        /// it null.
        /// </summary>
        private string fileName;
        /// <summary>
        /// Payload bytes handed to the device command server. It stays null for commands that carry
        /// no payload, such as ping, date-and-time and file-system clear.
        /// </summary>
        private byte[] dataBufferToBeTransfered;
        /// <summary>
        /// Either id list can be null, depending on which constructor ran. SystemIds fills
        /// systemIds from processorIds on demand, but processorIds is never derived from systemIds.
        /// </summary>
        private ReadOnlyCollection<uint> processorIds;
        private ReadOnlyCollection<uint> systemIds;
        private DataTransferCommandType dataTransferCommandType;
        /// <summary>
        /// Stays at default (CancellationToken.None) when a constructor takes no token, so Execute
        /// never sees a cancellation for those commands.
        /// </summary>
        private CancellationToken cancellationToken;

        /// <summary>
        /// Protected constructor
        /// </summary>
        protected DataTransferCommand(DataTransferCommandType dataTransferCommandType)
        {
            // Only the command type is kept. The buffer and both id lists stay null, so SystemIds
            // returns null and Execute passes two null lists to the validator on failure.
            this.dataTransferCommandType = dataTransferCommandType;
        }

        /// <summary>
        /// Protected Constructor
        /// </summary>
        protected DataTransferCommand(DataTransferCommandType dataTransferCommandType, ReadOnlyCollection<uint> systemIds, CancellationToken cancellationToken = default)
        {
            // Payload-less, system-addressed form used by the ping, date-and-time and clear
            // factories. The systemIds list is stored as given, with no null or empty check.
            this.dataTransferCommandType = dataTransferCommandType;
            this.systemIds = systemIds;
            this.cancellationToken = cancellationToken;
        }

        /// <summary>
        /// Private Constructor
        /// </summary>
        private DataTransferCommand(DataTransferCommandType dataTransferCommandType, byte[] dataBufferToBeTransfered,
            ReadOnlyCollection<uint> processorIds)
        {
            // An empty payload is rejected; GetLength(0) is the length of the byte array's only
            // dimension.
            if(dataBufferToBeTransfered.GetLength(0) == 0)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.DataBufferToBeTransferedCannotBeNull);
            }

            // Unlike the system-addressed payload constructor, this one also rejects an empty
            // target list. Every processor-addressed payload command therefore names at least one
            // processor.
            if(processorIds.Count == 0)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ProcessorIdsCannotBeNullIn_1_MethodOf_2_Class);
            }
            
            this.dataTransferCommandType = dataTransferCommandType;
            this.dataBufferToBeTransfered = dataBufferToBeTransfered;
            this.processorIds = processorIds;
        }

        /// <summary>
        /// Private Constructor
        /// </summary>
        private DataTransferCommand(DataTransferCommandType dataTransferCommandType, byte[] dataBufferToBeTransfered,
            ReadOnlyCollection<uint> processorIds, DeviceCommandTargetType commandTargetType)
            : this(dataTransferCommandType, dataBufferToBeTransfered, processorIds)
        {
            // Chains the validating constructor first, so a target type is recorded only on a
            // command that already passed the buffer and processor checks. Every other constructor
            // leaves CommandTargetType at its default value.
            CommandTargetType = commandTargetType;
        }
        
        /// <summary>
        /// Private Constructor
        /// </summary>
        private DataTransferCommand(DataTransferCommandType dataTransferCommandType, ReadOnlyCollection<uint> systemIds,
            byte[] dataBufferToBeTransfered, CancellationToken cancellationToken = default)
        {
            // Only the payload is checked here. An empty systemIds list is accepted, which is what
            // the timeclock, identify and DALI stop factories produce when no system id can be
            // resolved.
            if (dataBufferToBeTransfered.GetLength(0) == 0)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.DataBufferToBeTransferedCannotBeNull);
            }

            this.dataTransferCommandType = dataTransferCommandType;
            this.dataBufferToBeTransfered = dataBufferToBeTransfered;
            this.systemIds = systemIds;
            this.cancellationToken = cancellationToken;
        }

        /// <summary>
        /// Protected Constructor
        /// </summary>
        protected DataTransferCommand(ReadOnlyCollection<uint> processorIds, DataTransferCommandType dataTransferCommandType, CancellationToken cancellationToken = default)
        {
            // Stores the processor ids without checking them. systemIds stays null until SystemIds
            // derives it.
            this.dataTransferCommandType = dataTransferCommandType;
            this.processorIds = processorIds;
            this.cancellationToken = cancellationToken;
        }

        /// <summary>
        /// Protected Constructor
        /// </summary>
        protected DataTransferCommand(uint processorId, uint systemId, DataTransferCommandType dataTransferCommandType)
        {
            this.dataTransferCommandType = dataTransferCommandType;

            // Both ids are wrapped in one-element read-only lists, so SystemIds never has to
            // derive anything for this form. No token is taken, so the command cannot be
            // cancelled.
            var procIds = new List<uint>();
            var sysIds = new List<uint>();
            procIds.Add(processorId);
            sysIds.Add(systemId);
            processorIds = new ReadOnlyCollection<uint>(procIds);
            systemIds = new ReadOnlyCollection<uint>(sysIds);
        }

        /// <summary>
        /// Gets the type of the data transfer command.
        /// </summary>
        /// <value>The type of the data transfer command.</value>
        public DataTransferCommandType DataTransferCommandType
        {
            get { return dataTransferCommandType; }
        }


        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        public String FileName
        {
            get { return fileName; }
        }

        /// <summary>
        /// Gets the data buffer.
        /// </summary>
        /// <value>The data buffer.</value>
        public byte[] DataBuffer
        {
            // Returns the stored array itself, and the constructors keep the caller's array
            // reference. A caller that changes either one changes what will be sent.
            get { return dataBufferToBeTransfered; }
        }

        /// <summary>
        /// Gets the processor ids.
        /// </summary>
        /// <value>The processor ids.</value>
        public ReadOnlyCollection<uint> ProcessorIds
        {
            // Null for commands built from system ids only. Execute passes it to the connection
            // validator unchanged.
            get { return processorIds; }
        }

        /// <summary>
        /// Command Target Type.
        /// </summary>
        public DeviceCommandTargetType CommandTargetType { get; private set; }
        
        /// <summary>
        /// Gets the system ids.
        /// </summary>
        /// <value>The system ids.</value>
        public ReadOnlyCollection<uint> SystemIds
        {
            get
            {
                // Derives system ids only when none were given and processor ids exist. The result
                // is cached in systemIds, so later changes to ProcessorToSystemMap are not seen by
                // this command.
                if (systemIds == null && processorIds != null)
                {
                    List<uint> sysId = new List<uint>();
                    // Processors with no mapped system are skipped, so the list can be shorter
                    // than processorIds or empty. For example, two processors where only one maps
                    // give a one-element list, and that list is cached as is.
                    foreach (var procId in processorIds)
                    {
                        var systemId = ProcessorToSystemMap.Instance.GetSystemIdForProcessor(procId);
                        if (systemId != null)
                        {
                            sysId.Add(systemId.Value);
                        }
                    }
                    systemIds = sysId.AsReadOnly();
                }
                // Null when both lists are null.
                return systemIds;
            }
        }

        /// <summary>
        /// Set DateTimeCommand
        /// </summary>
        /// <returns></returns>
        public static DataTransferCommand SetDateTimeCommand(ReadOnlyCollection<uint> systemIds)
        {
            // No payload is attached; the command holds only its type and the target systems.
            var command = new DataTransferCommand(DataTransferCommandType.SetDateTime,
                                                  systemIds);

            return command;
        }

        /// <summary>
        /// Ping Command
        /// </summary>
        /// <param name="processor">Processor</param>
        /// <param name="cancellationToken">CancellationToken</param>
        /// <returns></returns>
        public static DataTransferCommand CreatePingCommand(Processor processor, CancellationToken cancellationToken = default)
        {
            // The processor id goes into processorIds, and the target system is resolved later
            // through SystemIds. The token is honoured by Execute.
            var procIds = new List<uint>() { processor.Id }.AsReadOnly();
            var command = new DataTransferCommand(procIds,
                DataTransferCommandType.Ping, cancellationToken);
            
            return command;
        }

        /// <summary>
        /// Ping Command
        /// </summary>
        /// <param name="processorSystem">ProcessorSystem</param>
        /// <param name="cancellationToken">CancellationToken</param>
        public static DataTransferCommand CreatePingCommand(ProcessorSystem processorSystem, CancellationToken cancellationToken = default)
        {
            // The ProcessorSystem's own Id is placed in the system-id list, not in processorIds.
            // This ping is therefore addressed by system, and processorIds stays null.
            var procIds = new List<uint>();
            procIds.Add(processorSystem.Id);
            var command = new DataTransferCommand(DataTransferCommandType.Ping, 
                procIds.AsReadOnly(), cancellationToken);

            return command;
        }

        /// <summary>
        /// Ping Command
        /// </summary>
        /// <param name="systemIds">SystemIds</param>
        public static DataTransferCommand CreatePingCommand(ReadOnlyCollection<uint> systemIds)
        {
            // Same system-addressed ping with caller-supplied ids, but with no token, so it cannot
            // be cancelled.
            var command = new DataTransferCommand(DataTransferCommandType.Ping, 
                systemIds);

            return command;
        }

        /// <summary>
        /// Request Device Not In Database
        /// </summary>
        /// <param name="addressOfProcessorInSystem">addressOfProcessorInSystem</param>
        /// <param name="linkNumber">linkNumber</param>
        /// <param name="systemId">systemId</param>
        /// <param name="cancellationToken">cancellationToken</param>
        public static DataTransferCommand CreateRequestDeviceNotInDatabaseCommand(uint addressOfProcessorInSystem, uint linkNumber, uint systemId, CancellationToken cancellationToken)
        {
            // Two-byte payload: processor address, then link number. Each is cast to byte, so
            // values above 255 keep only their low eight bits (300 becomes 44).
            byte[] bufferToBeTransfered = new byte[2];
            bufferToBeTransfered[0] = (byte)addressOfProcessorInSystem;
            bufferToBeTransfered[1] = (byte)linkNumber;

            List<uint> sysIds = new List<uint>();
            sysIds.Add(systemId);

            // System-addressed with the caller's token, which Execute checks before and after
            // running.
            var command = new DataTransferCommand(DataTransferCommandType.RequestDeviceNotInDatabase, sysIds.AsReadOnly(), bufferToBeTransfered, cancellationToken);
            return command;
        }

        /// <summary>
        /// IPL Firmware Upload Command
        /// </summary>
        /// <param name="fileName">fileName</param>
        /// <param name="systemIds">systemIds</param>
        /// <param name="dataBufferToBeTransfered">dataBufferToBeTransfered</param>
        public static DataTransferCommand CreateFirmwareUploadCommand(string fileName, ReadOnlyCollection<uint> systemIds,
            byte[] dataBufferToBeTransfered)
        {
            // The payload is the file content as passed in, and an empty array is rejected by the
            // constructor. The file name is carried alongside in FileName rather than inside the
            // buffer.
            var command = new DataTransferCommand(DataTransferCommandType.UploadFirmwareFiles,
               systemIds,
               dataBufferToBeTransfered)
            {
                fileName = fileName
            };

            return command;
        }
        
        /// <summary>
        /// Clear FileSystem Command
        /// </summary>
        /// <param name="systemIds">SystemIds</param>
        public static DataTransferCommand CreateClearFileSystemCommand(ReadOnlyCollection<uint> systemIds)
        {
            // No payload; only the type and the systems are stored.
            var command = new DataTransferCommand(DataTransferCommandType.ClearFileSystem, systemIds);

            return command;
        }

        /// <summary>
        /// Create a command to terminate DALI emergency tests that are running in ballasts
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="objectIds"></param>
        public static DataTransferCommand CreateDaliEmergencyTestStopCommand(ObjectType objectType, List<uint> objectIds)
        {
            // The object type of the passed objects must be one of line or link
            if (objectType != ObjectType.Line && objectType != ObjectType.Physical)
            {
                // This is a code error. 
                throw new BelridorInvalidArgumentException(I18NStringKey.CreateDaliEmergencyTestStopCommandInvalidObjectType, objectType.ToString());
            }

            // The payload is a ushort object type followed by one uint per id, so the array is
            // sized 2 + 4 × count. Three ids give 14 bytes; an empty id list still gives a 2-byte,
            // non-empty payload.
            var systemIds = new List<uint>();
            var serializedObjects = new byte[objectIds.Count * sizeof(uint) + sizeof(ushort)];

            var writer = new GulliverProtocolWriter(new MemoryStream());

            // Written once, before any id.
            writer.Write((ushort)objectType);

            foreach (var objectId in objectIds)
            {
                // Every id is written, whether or not a system can be found for it.
                writer.Write(objectId);

                // Its a link that needs to be sent
                // Check that the system Id is not already in the list
                if (objectType == ObjectType.Physical)
                {
                    // Target systems are collected only for Physical objects: each id's master
                    // processor is mapped to its system, and each system is added once. For Line
                    // objects systemIds stays empty, and the constructor accepts that.
                    var processorId = ObjectToProcessorMap.GetMasterProcessorId(objectId);
                    if (processorId != null)
                    {
                        var systemId = ProcessorToSystemMap.Instance.GetSystemIdForProcessor(processorId.Value);
                        if (systemId != null)
                        {
                            if (!systemIds.Contains(systemId.Value))
                            {
                                systemIds.Add(systemId.Value);
                            }
                        }
                    }
                }
            }

            // Rewinds the stream and copies everything written into the pre-sized array. The array
            // must be at least as long as the stream, which holds when the writer emits 2 bytes
            // for the type and 4 per id.
            writer.BaseStream.Seek(0, SeekOrigin.Begin);
            writer.BaseStream.ReadExactly(serializedObjects, 0, (int)writer.BaseStream.Length);

            var command = new DataTransferCommand(DataTransferCommandType.DaliEmergencyTestStop,
               systemIds.AsReadOnly(),
               serializedObjects);

            return command;
        }
        
        /// <summary>
        /// Creates the timeclock set enable state command.
        /// </summary>
        /// <param name="timeclock">The timeclock.</param>
        /// <param name="enableState">State of the enable.</param>
        /// <returns></returns>
        public static DataTransferCommand CreateTimeclockSetEnableStateCommand(TimeClock timeclock,
                                                                               TimeclockEnableStateEnum enableState)
        {
            var systemIds = new List<uint>();
            // Seven-byte payload: timeclock id (4 bytes), its object type (2 bytes) and the enable
            // state (1 byte).
            var serializedObjects = new byte[sizeof(uint) + sizeof(ushort) + sizeof(byte)];

            var writer = new GulliverProtocolWriter(new MemoryStream());

            writer.Write(timeclock.Id);
            writer.Write((ushort)timeclock.ObjectType);
            writer.Write((byte)enableState);

            writer.BaseStream.Seek(0, SeekOrigin.Begin);
            writer.BaseStream.ReadExactly(serializedObjects, 0, (int)writer.BaseStream.Length);

            // The target system comes from the timeclock's master processor, mapped through
            // ProcessorToSystemMap. If either lookup returns null, the command goes out with an
            // empty system list.
            var systemId = ObjectToProcessorMap.GetMasterProcessorId(timeclock.Id);
            if (systemId != null)
            {
                var sysId = ProcessorToSystemMap.Instance.GetSystemIdForProcessor(systemId.Value);
                if (sysId != null)
                {
                    systemIds.Add(sysId.Value);
                }
            }

            var command = new DataTransferCommand(DataTransferCommandType.TimeclockSetEnableState,
               systemIds.AsReadOnly(),
               serializedObjects);

            return command;
        }

        /// <summary>
        /// Create the Device Assign ComponentAddress Command
        /// </summary>
        /// <param name="processor">Destination Processor</param>
        /// <param name="linkNumber">Link Number in the Processor</param>
        /// <param name="serialNumberOfDevice">Device Serial Number</param>
        /// <param name="deviceClass">Device Class</param>
        /// <param name="currentComponentNumber">Current Component Number</param>
        /// <param name="newComponentNumber">New Component Number</param>
        public static DataTransferCommand CreateDeviceAssignComponentAddressCommand(Processor processor,
                                                                  byte linkNumber,
                                                                  uint serialNumberOfDevice,
                                                                  uint deviceClass,
                                                                  ushort currentComponentNumber,
                                                                  ushort newComponentNumber
            )
        {
            // Fourteen bytes: [0] processor address, [1] link, [2–5] serial, [6–9] device class,
            // [10–11] current component, [12–13] new component. Multi-byte values are in
            // BitConverter's host byte order.
            byte[] deviceAssignComponentAddressBuffer = new byte[14];

            // Convert.ToByte is a checked conversion, so an address that does not fit in a byte
            // throws OverflowException instead of wrapping.
            deviceAssignComponentAddressBuffer[0] = Convert.ToByte(processor.AddressOfProcessorInSystemZeroBased);
            deviceAssignComponentAddressBuffer[1] = linkNumber;

            Array.Copy(BitConverter.GetBytes(serialNumberOfDevice), 0, deviceAssignComponentAddressBuffer, 2,
                       sizeof(uint));

            Array.Copy(BitConverter.GetBytes(deviceClass), 0, deviceAssignComponentAddressBuffer, 6,
                       sizeof(uint));

            Array.Copy(BitConverter.GetBytes(currentComponentNumber), 0, deviceAssignComponentAddressBuffer, 10,
                       sizeof(ushort));
            
            Array.Copy(BitConverter.GetBytes(newComponentNumber), 0, deviceAssignComponentAddressBuffer, 12,
                       sizeof(ushort));

            var procIds = new List<uint>();
            procIds.Add(processor.Id);

            // Goes through the validating constructor, so the payload and the single processor id
            // are always non-empty.
            return new DataTransferCommand(DataTransferCommandType.DeviceAssignComponentAddress,
                                           deviceAssignComponentAddressBuffer, procIds.AsReadOnly());
        }

        /// <summary>
        /// Create the Device Assign LinkAddress Command
        /// </summary>
        /// <param name="processor">Destination Processor</param>
        /// <param name="linkNumber">Link Number in the Processor</param>
        /// <param name="serialNumberOfDevice">Device Serial Number</param>
        /// <param name="device"></param>
        /// <param name="linkAddress"></param>
        /// <param name="interfaceAddress"></param>
        public static DataTransferCommand CreateDeviceAssignLinkAddressCommand(Processor processor,
                                                                               byte linkNumber,
                                                                               uint serialNumberOfDevice,
                                                                               IActivatableObject device,
                                                                               byte linkAddress,
                                                                               byte interfaceAddress
            )
        {
            // Zero means no class was found. The class is read from the lamp's info or from the
            // device itself, and stays zero for any other kind of device.
            uint deviceClass = 0;
            
            DataTransferCommand command = null;
            
            if (device is SmartLamp smartLamp)
            {
                deviceClass = (uint) (smartLamp.SmartLampInfo.DeviceClassType);
            }
            else if (device is DomainDeviceBase domainDevice)
            {
                deviceClass = (uint)domainDevice.DeviceClassType;
            }
            
            // When the class is zero, no buffer is built and the method returns null. Callers must
            // check the result before executing it.
            if (deviceClass != 0)
            {
                // Twelve bytes: [0] address, [1] link, [2–5] serial, [6–9] device class, [10] link
                // address, [11] interface address.
                byte[] deviceAssignLinkAddressBuffer = new byte[12];

                deviceAssignLinkAddressBuffer[0] = Convert.ToByte(processor.AddressOfProcessorInSystemZeroBased);
                deviceAssignLinkAddressBuffer[1] = linkNumber;

                Array.Copy(BitConverter.GetBytes(serialNumberOfDevice), 0, deviceAssignLinkAddressBuffer, 2,
                           sizeof(uint));
                Array.Copy(BitConverter.GetBytes(deviceClass), 0, deviceAssignLinkAddressBuffer, 6,
                           sizeof(uint));

                deviceAssignLinkAddressBuffer[10] = linkAddress;
                deviceAssignLinkAddressBuffer[11] = interfaceAddress;

                var procIds = new List<uint>();
                procIds.Add(processor.Id);

                command = new DataTransferCommand(DataTransferCommandType.DeviceAssignLinkAddress,deviceAssignLinkAddressBuffer, procIds.AsReadOnly());
            }

            return command;
        }

        /// <summary>
        /// Create the Device Link Addressing Mode Command
        /// </summary>
        /// <param name="processor">Destination Processor</param>
        /// <param name="linkNumber">Link Number in the Processor</param>
        /// <param name="serialNumberOfDevice">Device Serial Number</param>
        /// <param name="state">Link Addressing Mode State</param>
        public static DataTransferCommand CreateDeviceLinkAddressingModeCommand(Processor processor,
                                                                  byte linkNumber,
                                                                  uint serialNumberOfDevice,
                                                                  DeviceLinkAddressingModeCommand.AddressingModeState state)
        {
            // Twelve bytes: address, link, serial at [2–5] and state at [6], followed by five zero
            // bytes. A new byte array is already zeroed, so the explicit zero writes below only
            // spell out the layout.
            byte[] deviceLinkAddressingModeBuffer = new byte[12];

            byte zero = 0;

            deviceLinkAddressingModeBuffer[0] = Convert.ToByte(processor.AddressOfProcessorInSystemZeroBased);
            deviceLinkAddressingModeBuffer[1] = linkNumber;

            Array.Copy(BitConverter.GetBytes(serialNumberOfDevice), 0, deviceLinkAddressingModeBuffer, 2,
                       sizeof(uint));

            deviceLinkAddressingModeBuffer[6] = (byte)state;
            deviceLinkAddressingModeBuffer[7] = zero; // Reserved / Unused
            deviceLinkAddressingModeBuffer[8] = zero; // Reserved / Unused
            deviceLinkAddressingModeBuffer[9] = zero; // Reserved / Unused
            deviceLinkAddressingModeBuffer[10] = zero; // Reserved / Unused
            deviceLinkAddressingModeBuffer[11] = zero; // Reserved / Unused

            var procIds = new List<uint>();
            procIds.Add(processor.Id);

            return new DataTransferCommand(DataTransferCommandType.DeviceLinkAddressingMode,
                                           deviceLinkAddressingModeBuffer, procIds.AsReadOnly());
        }

        /// <summary>
        /// PCD2021-20637
        /// Create the Device Link Addressing Mode Command for RF PRJ+ system
        /// </summary>
        /// <param name="processor">Destination Processor</param>
        /// <param name="linkNumber">Link Number in the Processor</param>
        /// <param name="serialNumberOfDevice">Device Serial Number</param>
        /// <param name="state">Link Addressing Mode State</param>
        /// <param name="powerCyclesRequired">Power Cycle Required</param>
        public static DataTransferCommand CreateRFDeviceLinkAddressingModeCommand(Processor processor,
                                                                  byte linkNumber,
                                                                  uint serialNumberOfDevice,
                                                                  DeviceLinkAddressingModeCommand.AddressingModeState state,
                                                                  byte powerCyclesRequired)
        {
            // Same twelve-byte frame as the plain addressing-mode command, but bytes 7–11 carry
            // the remote-addressing fields instead of zeros.
            byte[] deviceLinkAddressingModeBuffer = new byte[12];

            byte remoteIDStatusMode = 1;

            deviceLinkAddressingModeBuffer[0] = Convert.ToByte(processor.AddressOfProcessorInSystemZeroBased);
            deviceLinkAddressingModeBuffer[1] = linkNumber;

            Array.Copy(BitConverter.GetBytes(serialNumberOfDevice), 0, deviceLinkAddressingModeBuffer, 2,
                       sizeof(uint));

            //The Remote Addressing Mode State used to set Remote Addressing mode in router and all devices that has remote ID assigned to it
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomOrHWQSOrRadioRa3())
            {
                // When the configured product type passes the check, byte 6 repeats the requested
                // state; for every other product type it is remoteIDStatusMode, which is 1.
                deviceLinkAddressingModeBuffer[6] = (byte)state;
            }
            else
            {
                deviceLinkAddressingModeBuffer[6] = remoteIDStatusMode; 
            }

            // Byte 7 is the fixed flag constant, whatever the arguments.
            deviceLinkAddressingModeBuffer[7] = validRemoteAddressingFlag;

            //from PCD 2016-41704
            deviceLinkAddressingModeBuffer[8] = (byte)state;// local addressing state

            // Byte 8 always carries the state, so on product types that pass the check the state
            // appears at both 6 and 8. Byte 9 is the caller's power-cycle count, copied unchanged.
            deviceLinkAddressingModeBuffer[9] = powerCyclesRequired; // Power Cycle Required

            // Bytes 10 and 11 are the remaining two class constants, also fixed.
            deviceLinkAddressingModeBuffer[10] = accessInaccessibleDevicesOnly;

            deviceLinkAddressingModeBuffer[11] = fullAccelerationDiscoveryOption;

            var procIds = new List<uint>();
            procIds.Add(processor.Id);

            return new DataTransferCommand(DataTransferCommandType.DeviceLinkAddressingMode,
                                           deviceLinkAddressingModeBuffer, procIds.AsReadOnly());
        }

        /// <summary>
        /// Create the DeviceOrComponentFinalizeAddressingModeCommand
        /// </summary>
        /// <param name="processor">Destination Processor</param>
        /// <param name="linkNumber">Link Number in the Processor</param>
        /// <param name="serialNumberOfDevice">Device Serial Number</param>
        /// <param name="componentNumber">Component Number</param>
        public static DataTransferCommand CreateDeviceOrComponentFinalizeAddressingModeCommand(Processor processor,
                                                                  byte linkNumber,
                                                                  uint serialNumberOfDevice,
                                                                  ushort componentNumber)
        {
            // Eight bytes with no spare: address, link, serial at [2–5], component at [6–7].
            byte[] deviceOrComponentFinalizeAddressingModeBuffer = new byte[8];

            deviceOrComponentFinalizeAddressingModeBuffer[0] = Convert.ToByte(processor.AddressOfProcessorInSystemZeroBased);
            deviceOrComponentFinalizeAddressingModeBuffer[1] = linkNumber;

            Array.Copy(BitConverter.GetBytes(serialNumberOfDevice), 0, deviceOrComponentFinalizeAddressingModeBuffer, 2,
                       sizeof(uint));
            Array.Copy(BitConverter.GetBytes(componentNumber), 0, deviceOrComponentFinalizeAddressingModeBuffer, 6,
                       sizeof(ushort));

            var procIds = new List<uint>();
            procIds.Add(processor.Id);

            return new DataTransferCommand(DataTransferCommandType.DeviceOrComponentFinalizeAddressingMode,
                                           deviceOrComponentFinalizeAddressingModeBuffer, procIds.AsReadOnly());
        }

        /// <summary>
        /// Create the DeviceSetIdentifyStateCommand
        /// </summary>
        /// <param name="processor">Destination Processor</param>
        /// <param name="linkNumber">Link Number in the Processor</param>
        /// <param name="serialNumberOfDevice">Device Serial Number</param>
        /// <param name="state">DeviceSetIdentifyState</param>
        public static DataTransferCommand CreateDeviceSetIdentifyStateCommand(Processor processor,
                                                                  byte linkNumber,
                                                                  uint serialNumberOfDevice,
                                                                  DeviceSetIdentifyStateCommand.SetIdentifyState state)
        {
            // Delegates with ushort.MaxValue as the component number, which lands in bytes 6–7 as
            // FF FF.
            return CreateDeviceSetIdentifyStateCommand(processor, linkNumber, serialNumberOfDevice, ushort.MaxValue, state);
        }

        /// <summary>
        /// Create the DeviceSetIdentifyStateCommand or the EdgelaController
        /// </summary>
        /// <param name="processor">Destination Processor</param>
        /// <param name="linkNumber">Link Number in the Processor</param>
        /// <param name="serialNumberOfDevice">Device Serial Number</param>
        /// <param name="componentNumber">componentNumber</param>
        /// <param name="state">DeviceSetIdentifyState</param>
        public static DataTransferCommand CreateDeviceSetIdentifyStateCommand(Processor processor,
                                                                  byte linkNumber,
                                                                  uint serialNumberOfDevice,
                                                                  ushort componentNumber,
                                                                  DeviceSetIdentifyStateCommand.SetIdentifyState state)
        {
            // Nine bytes: address, link, serial [2–5], component [6–7], state [8].
            byte[] deviceSetIdentifyStateBuffer = new byte[9];

            deviceSetIdentifyStateBuffer[0] = Convert.ToByte(processor.AddressOfProcessorInSystemZeroBased);
            deviceSetIdentifyStateBuffer[1] = linkNumber;

            Array.Copy(BitConverter.GetBytes(serialNumberOfDevice), 0, deviceSetIdentifyStateBuffer, 2,
                       sizeof(uint));

            Array.Copy(BitConverter.GetBytes(componentNumber), 0, deviceSetIdentifyStateBuffer, 6,
                       sizeof(ushort));

            deviceSetIdentifyStateBuffer[8] = (byte)state;
            
            var procIds = new List<uint>();          
            procIds.Add(processor.Id);

            return new DataTransferCommand(DataTransferCommandType.DeviceSetIdentifyState,
                                           deviceSetIdentifyStateBuffer, procIds.AsReadOnly());
        }

        /// <summary>
        /// Create a command to set a device config property in the runtime device database
        /// </summary>
        /// <param name="processor"></param>
        /// <param name="linkNumber"></param>
        /// <param name="serialNumberOfDevice"></param>
        /// <param name="componentNumber"></param>
        /// <param name="propertyNumber"></param>
        /// <param name="parameterValue"></param>
        public static DataTransferCommand CreateDeviceLinkSetConfigPropertyCommand(Processor processor,
                                                                 byte linkNumber,
                                                                 uint serialNumberOfDevice,
                                                                 ushort componentNumber,
                                                                 ConfigurationPropertyNumberEnum propertyNumber,
                                                                 object parameterValue
                                                                 )
        {
            // Built as a list because the value's length is known only after serialising it. Each
            // InsertRange index equals the list's current count, so the calls act as appends:
            // address and link at 0–1, serial at 2–5, component at 6–7, property number at 8–9.
            List<byte> deviceLinkSetConfigPropertyBuffer = new List<byte>();                        
            deviceLinkSetConfigPropertyBuffer.Add(Convert.ToByte(processor.AddressOfProcessorInSystemZeroBased));
            deviceLinkSetConfigPropertyBuffer.Add(linkNumber);
            deviceLinkSetConfigPropertyBuffer.InsertRange(2, BitConverter.GetBytes(serialNumberOfDevice));
            deviceLinkSetConfigPropertyBuffer.InsertRange(6, BitConverter.GetBytes(componentNumber));
            deviceLinkSetConfigPropertyBuffer.InsertRange(8, BitConverter.GetBytes((ushort)propertyNumber));

            var stream = new MemoryStream();
            var gulliverProtocolWriter = new GulliverProtocolWriter(stream);
            // The property value is serialised into its own stream by RuntimePropertyConverter,
            // with the first two arguments null and the final flag false.
            RuntimePropertyConverter.Instance.WriteConfigurationProperty(null, null, propertyNumber, gulliverProtocolWriter, parameterValue, false);
            
            // ToArray returns only the bytes written, not the stream's spare capacity.
            byte[] paramValue = stream.ToArray();

            // Byte 10 is the value length cast to byte, and the value starts at offset 11. A value
            // longer than 255 bytes wraps its length byte (260 becomes 4), while all of its bytes
            // are still appended.
            deviceLinkSetConfigPropertyBuffer.Add((byte) paramValue.Length);
            deviceLinkSetConfigPropertyBuffer.InsertRange(11, paramValue);
            
            var procIds = new List<uint>();
            procIds.Add(processor.Id);

            return new DataTransferCommand(DataTransferCommandType.DeviceLinkSetConfigProperty, deviceLinkSetConfigPropertyBuffer.ToArray(), procIds.AsReadOnly());
        }

        /// <summary>
        /// Create the DeviceSetOutputLevelCommand
        /// </summary>
        /// <param name="processor">Destination Processor</param>
        /// <param name="linkNumber">Link Number in the Processor</param>
        /// <param name="serialNumberOfDevice">Device Serial Number</param>
        /// <param name="componentNumber">Component Number</param>
        /// <param name="outputLevel">Output Level</param>
        public static DataTransferCommand CreateDeviceSetOutputLevelCommand(Processor processor,
                                                                 byte linkNumber,
                                                                 uint serialNumberOfDevice,
                                                                 ushort componentNumber,
                                                                 ushort outputLevel
            )
        {
            // Ten bytes: address, link, serial [2–5], component [6–7], output level [8–9].
            byte[] deviceAssignComponentAddressBuffer = new byte[10];

            deviceAssignComponentAddressBuffer[0] = Convert.ToByte(processor.AddressOfProcessorInSystemZeroBased);
            deviceAssignComponentAddressBuffer[1] = linkNumber;

            Array.Copy(BitConverter.GetBytes(serialNumberOfDevice), 0, deviceAssignComponentAddressBuffer, 2,
                       sizeof(uint));

            Array.Copy(BitConverter.GetBytes(componentNumber), 0, deviceAssignComponentAddressBuffer, 6,
                       sizeof(ushort));

            Array.Copy(BitConverter.GetBytes(outputLevel), 0, deviceAssignComponentAddressBuffer, 8,
                        sizeof(ushort));

            var procIds = new List<uint>();
            procIds.Add(processor.Id);

            return new DataTransferCommand(DataTransferCommandType.DeviceSetOutputLevel,
                                           deviceAssignComponentAddressBuffer, procIds.AsReadOnly());
        }

        /// <summary>
        /// Create the DevOrLinkInitializeCommand
        /// </summary>        
        /// <param name="processor">Destination Processor</param>
        /// <param name="linkNumber">Link Number in the Processor</param>
        /// <param name="serialNumberOfDevice">Device Serial Number</param>
        /// <param name="componentNumber">Component Number</param>
        /// <param name="state">DevOrLinkInitialize State</param>
        public static DataTransferCommand CreateDevOrLinkInitializeCommand(Processor processor,
                                                                 byte linkNumber,
                                                                 uint serialNumberOfDevice,
                                                                 ushort componentNumber,
                                                                 DevOrLinkInitializeCommand.InitializeState state
            )
        {
            // Nine bytes: address, link, serial [2–5], component [6–7], initialise state [8].
            byte[] devOrLinkInitializeBuffer = new byte[9];

            devOrLinkInitializeBuffer[0] = Convert.ToByte(processor.AddressOfProcessorInSystemZeroBased);
            devOrLinkInitializeBuffer[1] = linkNumber;

            Array.Copy(BitConverter.GetBytes(serialNumberOfDevice), 0, devOrLinkInitializeBuffer, 2,
                       sizeof(uint));

            Array.Copy(BitConverter.GetBytes(componentNumber), 0, devOrLinkInitializeBuffer, 6,
                       sizeof(ushort));

            devOrLinkInitializeBuffer[8] = (byte)state;

            var procIds = new List< uint>();
            procIds.Add(processor.Id);
            return new DataTransferCommand(DataTransferCommandType.DevOrLinkInitialize, devOrLinkInitializeBuffer, procIds.AsReadOnly());
        }

        /// <summary>
        /// Create the DevOrLinkRequestPresentStatusCommand
        /// </summary>
        /// <param name="processor">Destination Processor</param>
        /// <param name="linkNumber">Link Number in the Processor</param>
        /// <param name="serialNumberOfDevice">Device Serial Number</param>
        /// <param name="startingComponentNumber">Component Number</param>
        /// <param name="bitmapSize">The Bitmap Size</param>
        public static DataTransferCommand CreateDevOrLinkRequestPresentStatusCommand(Processor processor,
                                                                 byte linkNumber,
                                                                 uint serialNumberOfDevice,
                                                                 ushort startingComponentNumber,
                                                                 ushort bitmapSize)
        {
            // Ten bytes: address, link, serial [2–5], starting component [6–7], bitmap size [8–9].
            byte[] deviceAssignComponentAddressBuffer = new byte[10];

            deviceAssignComponentAddressBuffer[0] = Convert.ToByte(processor.AddressOfProcessorInSystemZeroBased);
            deviceAssignComponentAddressBuffer[1] = linkNumber;

            Array.Copy(BitConverter.GetBytes(serialNumberOfDevice), 0, deviceAssignComponentAddressBuffer, 2,
                       sizeof(uint));

            Array.Copy(BitConverter.GetBytes(startingComponentNumber), 0, deviceAssignComponentAddressBuffer, 6,
                       sizeof(ushort));

            Array.Copy(BitConverter.GetBytes(bitmapSize), 0, deviceAssignComponentAddressBuffer, 8,
                        sizeof(ushort));

            var procIds = new List<uint>();
            procIds.Add(processor.Id);

            return new DataTransferCommand(DataTransferCommandType.DevOrLinkRequestPresentStatus, deviceAssignComponentAddressBuffer, procIds.AsReadOnly());
        }

        /// <summary>
        /// Create the Device FactoryReset Command
        /// </summary>
        /// <param name="processor">Destination Processor</param>
        /// <param name="linkNumber">Link Number in the Processor</param>
        /// <param name="serialNumberOfDevice">Device Serial Number</param>
        /// <param name="componentNumber">Component Number</param>
        public static DataTransferCommand CreateFactoryResetDeviceCommand(Processor processor,
                                                                 byte linkNumber,
                                                                 uint serialNumberOfDevice,
                                                                 ushort componentNumber
            )
        {
            // Nine bytes are allocated but only eight are written (address, link, serial,
            // component), so byte 8 is always zero.
            byte[] factoryResetDeviceBuffer = new byte[9];

            factoryResetDeviceBuffer[0] = Convert.ToByte(processor.AddressOfProcessorInSystemZeroBased);
            factoryResetDeviceBuffer[1] = linkNumber;

            Array.Copy(BitConverter.GetBytes(serialNumberOfDevice), 0, factoryResetDeviceBuffer, 2,
                       sizeof(uint));

            Array.Copy(BitConverter.GetBytes(componentNumber), 0, factoryResetDeviceBuffer, 6,
                       sizeof(ushort));

            var procIds = new List<uint>();
            procIds.Add(processor.Id);

            return new DataTransferCommand(DataTransferCommandType.FactoryResetDevice, factoryResetDeviceBuffer, procIds.AsReadOnly());
        }

        /// <summary>
        /// CreateUpdateDeviceFirmwareCommand
        /// </summary>
        /// <param name="linkFirmwareUpdateInfo">LinkFirmwareUpdateInfo</param>
        /// <param name="commandParameters">UpdateDeviceCommandParameters</param>
        internal static DataTransferCommand CreateUpdateDeviceFirmwareCommand(LinkFirmwareUpdateInfo linkFirmwareUpdateInfo,
                                                                              UpdateDeviceCommandParameters commandParameters)
        {
            // Reads the target processor, link and device description up front. deviceProduct and
            // firmwareFileName are locals, so the changes below never alter commandParameters.
            Processor processorToBeUpdated = linkFirmwareUpdateInfo.Processor;
            byte linkNumber = linkFirmwareUpdateInfo.LinkNumber;
            byte[] deviceBitMap = commandParameters.DeviceBitMap;
            var deviceCategory = commandParameters.DeviceInfoForFirmwareUpdate.DeviceFamilyType;
            var deviceProduct = commandParameters.DeviceInfoForFirmwareUpdate.DeviceProductType;
            byte deviceHardwareRevision = commandParameters.DeviceInfoForFirmwareUpdate.DeviceHardwareRevision;
            byte[] firmwareFileName = commandParameters.FirmwareFileName;

            // Fixed 97-byte buffer. The writer's output is copied to its start and any unused tail
            // stays zero; output longer than 97 bytes makes the final copy throw.
            byte[] bufferToBeTransfered = new byte[96 + 1];
            byte firmwareLinkUpdateCommandType = commandParameters.DeviceInfoForFirmwareUpdate.DeviceTypeCustom;

            // For this one family, the two multi-technology retractor products are sent as their
            // relay/VFD counterparts. All other products pass through unchanged.
            if (deviceCategory == DeviceFamily.VivePower)
            {
                if (deviceProduct == DeviceProduct.RetractorMultiTechnologyLoad)
                {
                    deviceProduct = DeviceProduct.RetractorLVRelayVFDLoad;
                }
                else if (deviceProduct == DeviceProduct.RetractorMultiTechnologyLoadLED)
                {
                    deviceProduct = DeviceProduct.RetractorLVRelayVFDLoadLED;
                }
            }
            
            // For the two inverter families, the file name is replaced by 24 zero bytes.
            if(deviceCategory == DeviceFamily.PowPakInverter || deviceCategory == DeviceFamily.PowPakInverterStackable)
            {
                firmwareFileName = new byte[24];
            }
            
            GulliverProtocolWriter bufferWriter = new GulliverProtocolWriter(new MemoryStream());

            // A plain cast is used here, so an out-of-range address wraps instead of throwing as
            // Convert.ToByte does in the addressing builders.
            bufferWriter.Write((byte)processorToBeUpdated.AddressOfProcessorInSystemZeroBased);
            bufferWriter.Write(linkNumber);
            bufferWriter.Write((byte)deviceCategory);
            bufferWriter.Write(deviceBitMap);
            bufferWriter.Write((byte)0); // Unidentified Device Serial #

            // One of two five-byte blocks follows. A single-device update sends four serial bytes
            // plus its update type; any other update sends category, product, hardware revision
            // and custom type plus a different update type.
            if (commandParameters.QSDeviceUpdateType == DeviceUpdateType.SingleDeviceBySerialNumber)
            {
                // Bytes [3] down to [0] of BitConverter's output are written, which on a
                // little-endian host puts the most significant serial byte first: 0x01020304 goes
                // out as 01 02 03 04.
                var serialAsByteArray = BitConverter.GetBytes(commandParameters.SerialNumber);

                bufferWriter.Write(serialAsByteArray[3]);
                bufferWriter.Write(serialAsByteArray[2]);
                bufferWriter.Write(serialAsByteArray[1]);
                bufferWriter.Write(serialAsByteArray[0]);

                bufferWriter.Write((byte)UpdateType.NumericalSerialNumber);
            }
            else
            {
                bufferWriter.Write((byte)deviceCategory);
                bufferWriter.Write((byte)deviceProduct);
                bufferWriter.Write(deviceHardwareRevision);
                bufferWriter.Write(firmwareLinkUpdateCommandType);
                bufferWriter.Write((byte)UpdateType.NonCriterionHighSideSensorHardwareRevisionGreaterThanOrEqual);
            }
            bufferWriter.Write(firmwareFileName);
            // Rewinds and copies the whole stream into the start of the 97-byte buffer.
            bufferWriter.BaseStream.Seek(0, SeekOrigin.Begin);
            bufferWriter.BaseStream.ReadExactly(bufferToBeTransfered, 0, (int)bufferWriter.BaseStream.Length);

            var procIds = new List<uint>();
            procIds.Add(processorToBeUpdated.Id);

            // Processor-addressed through the validating constructor. The 97-byte buffer is never
            // empty, so only an empty processor list could fail here, and there is always exactly
            // one id.
            return new DataTransferCommand(DataTransferCommandType.UpdateDeviceFirmware,
                                           bufferToBeTransfered, procIds.AsReadOnly());
        }
        
        /// <summary>
        /// DMX Output Link Flash Command
        /// </summary>
        /// <param name="domainObject">The Domain DataObject on which the flash command is executed.</param>
        /// <param name="flashLevel">The Flash Level in the link when the flash task is triggered.</param>
        public static DataTransferCommand CreateDMXOutputLinkFlashCommand(ProjectDomainObjectBase domainObject, ushort flashLevel)
        {
            // MasterProcessorId.Value throws InvalidOperationException when the object has no
            // master processor.
            return CreateDMXOutputLinkFlashCommand(domainObject, domainObject.MasterProcessorId.Value, flashLevel);
        }

        /// <summary>
        /// DMX Output Link Flash Command
        /// </summary>
        /// <param name="domainObject">The Domain DataObject on which the flash command is executed.</param>
        /// <param name="processorID">The ProcessorId.</param>
        /// <param name="flashLevel">The Flash Level in the link when the flash task is triggered.</param>
        private static DataTransferCommand CreateDMXOutputLinkFlashCommand(ProjectDomainObjectBase domainObject, uint processorID, ushort flashLevel)
        {
            // Twelve bytes: object id [0–3], object type [4–5], flash level [6–7]. Bytes 8–11 stay
            // zero.
            byte[] bufferToBeTransfered = new byte[12];

            Array.Copy(BitConverter.GetBytes(domainObject.Id), 0, bufferToBeTransfered, 0, sizeof(uint));
            Array.Copy(BitConverter.GetBytes((ushort)domainObject.ObjectType), 0, bufferToBeTransfered, 4, sizeof(ushort));
            Array.Copy(BitConverter.GetBytes(flashLevel), 0, bufferToBeTransfered, 6, sizeof(ushort));

            var procIds = new List<uint> {processorID};

            return new DataTransferCommand(DataTransferCommandType.DMXOutputFlashLevel, bufferToBeTransfered, procIds.AsReadOnly());
        }

        /// <summary>
        /// DMX Verify Link Wiring Command
        /// </summary>        
        /// <param name="linkNode">The link node in which the wiring verification needs to be done</param>
        /// <param name="startChannelNumber">Starting DMX channel number for wiring verification</param>
        /// <param name="endChannelNumber">Ending DMX channel number for wiring verification</param>
        /// <param name="verificationLevel">Specifies the wiring state to be verified in DMX Output and Input</param>
        public static DataTransferCommand CreateDMXVerifyLinkWiringCommand(LinkNode linkNode, ushort startChannelNumber, ushort endChannelNumber,
            WiringVerificationLevel verificationLevel)
        {
            // Seven bytes: zero-based link index [0], start channel [1–2], end channel [3–4],
            // verification level [5–6].
            byte[] bufferToBeTransfered = new byte[7];
            // Only the first byte of the converted number is copied, which on a little-endian host
            // is the low byte. A link node number of 2 gives 1.
            Array.Copy(BitConverter.GetBytes(linkNode.LinkNodeInfo.LinkNodeInfoNumber - 1), 0, bufferToBeTransfered, 0, sizeof(byte));
            Array.Copy(BitConverter.GetBytes(startChannelNumber), 0, bufferToBeTransfered, 1, sizeof(ushort));
            Array.Copy(BitConverter.GetBytes(endChannelNumber), 0, bufferToBeTransfered, 3, sizeof(ushort));
            Array.Copy(BitConverter.GetBytes((ushort)verificationLevel), 0, bufferToBeTransfered, 5, sizeof(ushort));

            // Targets the link node's master processor, and .Value throws if there is none.
            var procIds = new List<uint> { linkNode.MasterProcessorId.Value };

            return new DataTransferCommand(DataTransferCommandType.DMXVerifyLinkWiring, bufferToBeTransfered, procIds.AsReadOnly());
        }

        /// <summary>
        /// Create the Identify Command
        /// </summary>
        /// <param name="domainObject">The Domain DataObject on which the identify is executed</param>
        /// <param name="state">Start=1 or Stop=0</param>
        /// <param name="timeOut">Time Out in Seconds</param>
        public static DataTransferCommand CreateIdentifyCommand(ProjectDomainObjectBase domainObject,
                                                                byte state, byte timeOut)
        {
            // Eight bytes: object id, object type, then state and timeout at [6] and [7], each
            // copied as given.
            byte[] bufferToBeTransfered = new byte[8];

            Array.Copy(BitConverter.GetBytes(domainObject.Id), 0, bufferToBeTransfered, 0, sizeof(uint));
            Array.Copy(BitConverter.GetBytes((ushort) domainObject.ObjectType), 0, bufferToBeTransfered, 4, sizeof(ushort));

            // State
            bufferToBeTransfered[6] = state;

            // TimeOut
            bufferToBeTransfered[7] = timeOut;

            // System-addressed: the master processor is mapped to its system. If either is
            // missing, the list stays empty and the constructor accepts it.
            var sysIds = new List<uint>();
            var systemId = domainObject.MasterProcessorId;
            if (systemId != null)
            {
                var sysId = ProcessorToSystemMap.Instance.GetSystemIdForProcessor(systemId.Value);
                if (sysId != null)
                {
                    sysIds.Add(sysId.Value);
                }
            }

            return new DataTransferCommand(DataTransferCommandType.IdentifyState, sysIds.AsReadOnly(), bufferToBeTransfered);
        }
        
        /// <summary>
        /// Create the Device Firmware Upgrade Mode Command
        /// </summary>
        /// <param name="state">Device or Link Firmware Upgrade Mode Command State</param>
        /// <param name="linkFirmwareUpdateInfo">Link Firmware Update Info</param>
        internal static DataTransferCommand CreateDeviceFirmwareUpgradeModeCommand(
            DeviceFirmwareUpgradeModeCommand.FirmwareUpgradeModeState state,
            LinkFirmwareUpdateInfo linkFirmwareUpdateInfo)
        {
            Processor processorToBeUpdated = linkFirmwareUpdateInfo.Processor;
            byte linkNumber = linkFirmwareUpdateInfo.LinkNumber;
            // Three bytes with the state first, then processor address and link. This is the
            // reverse of the address-first order used by the addressing builders.
            byte[] bufferToBeTransfered = new byte[3];

            bufferToBeTransfered[0] = (byte)state;
            bufferToBeTransfered[1] = (byte)processorToBeUpdated.AddressOfProcessorInSystemZeroBased;
            bufferToBeTransfered[2] = linkNumber;

            var procIds = new List<uint>();
            procIds.Add(processorToBeUpdated.Id);

            return new DataTransferCommand(DataTransferCommandType.DeviceFirmwareUpgradeMode,
                                           bufferToBeTransfered, procIds.AsReadOnly());
        }
        
        /// <summary>
        /// Create the RemoteLimitSetModeCommand
        /// </summary>
        /// <param name="processor">Destination Processor</param>
        /// <param name="linkNumber">Link Number in the Processor</param>
        /// <param name="serialNumberOfDevice">Device Serial Number</param>
        /// <param name="state">RemoteLimitSetModeCommand State</param>
        public static DataTransferCommand CreateRemoteLimitSetModeCommand(Processor processor,
                                                                 byte linkNumber,
                                                                 uint serialNumberOfDevice,
                                                                 RemoteLimitSetModeCommand.RemoteLimitSetModeState state
            )
        {
            // Seven bytes: address, link, serial [2–5], state [6].
            byte[] remoteLimitSetModeBuffer = new byte[7];

            remoteLimitSetModeBuffer[0] = Convert.ToByte(processor.AddressOfProcessorInSystemZeroBased);
            remoteLimitSetModeBuffer[1] = linkNumber;

            Array.Copy(BitConverter.GetBytes(serialNumberOfDevice), 0, remoteLimitSetModeBuffer, 2,
                       sizeof(uint));


            remoteLimitSetModeBuffer[6] = (byte)state;

            var procIds = new List<uint>();
            procIds.Add(processor.Id);

            return new DataTransferCommand(DataTransferCommandType.RemoteLimitSetMode, remoteLimitSetModeBuffer, procIds.AsReadOnly());
        }

        /// <summary>
        /// Create the RemoteLimitSetGoToLevelCommand
        /// </summary>
        /// <param name="domainObject">The Domain DataObject on which the Remote Limit Set Go To Level is executed</param>
        /// <param name="level">Output level. Only valid for Dimming Type device with specified range of 0% to 100%</param>
        /// <param name="fadeTime">FadeTime, the transition time to arrive at the new level, in the units of Quarter Seconds</param>
        /// <param name="delay">Unit in Quarter Seconds</param>
        /// <param name="processorID">ProcessorID of the domain Object</param>
        public static DataTransferCommand CreateGoToLevelCommand(ProjectDomainObjectBase domainObject,
                                                                ushort level, ushort fadeTime, ushort delay, uint processorID)
        {
            // Twelve bytes: object id [0–3], object type [4–5], level [6–7], fade time [8–9],
            // delay [10–11]. The command goes to the processor id given, which need not be the
            // object's master.
            byte[] bufferToBeTransfered = new byte[12];

            Array.Copy(BitConverter.GetBytes(domainObject.Id), 0, bufferToBeTransfered, 0, sizeof(uint));
            Array.Copy(BitConverter.GetBytes((ushort)domainObject.ObjectType), 0, bufferToBeTransfered, 4, sizeof(ushort));
            Array.Copy(BitConverter.GetBytes(level), 0, bufferToBeTransfered, 6, sizeof(ushort));
            Array.Copy(BitConverter.GetBytes(fadeTime), 0, bufferToBeTransfered, 8, sizeof(ushort));
            Array.Copy(BitConverter.GetBytes(delay), 0, bufferToBeTransfered, 10, sizeof(ushort));

            var procIds = new List<uint>();
            procIds.Add(processorID);

            return new DataTransferCommand(DataTransferCommandType.GoToLevel, bufferToBeTransfered, procIds.AsReadOnly());
        }
        
        /// <summary>
        /// Create the RemoteLimitSetGoToLevelCommand
        /// </summary>
        /// <param name="domainObject">The Domain DataObject on which the Remote Limit Set Go To Level is executed</param>
        /// <param name="level">Output level. Only valid for Dimming Type device with specified range of 0% to 100%</param>
        /// <param name="fadeTime">FadeTime, the transition time to arrive at the new level, in the units of Quarter Seconds</param>
        /// <param name="delay">Unit in Quarter Seconds</param>
        public static DataTransferCommand CreateGoToLevelCommand(ProjectDomainObjectBase domainObject,
                                                                ushort level, ushort fadeTime, ushort delay)
        {
            // .Value throws when the object has no master processor.
            return CreateGoToLevelCommand(domainObject, level, fadeTime, delay, domainObject.MasterProcessorId.Value);
        }

        /// <summary>
        /// Create the RemoteLimitSetGoToLiftAndTiltLevelCommand
        /// </summary>
        /// <param name="domainObject">The Domain DataObject on which the Remote Limit Set Go To Level is executed</param>
        /// <param name="liftLevel">LiftLevel</param>
        /// <param name="tiltLevel">TiltLevel</param>
        /// <param name="delay">Unit in Quarter Seconds</param>
        public static DataTransferCommand CreatePresetGoToLiftAndTiltLevelsCommand(ProjectDomainObjectBase domainObject,
                                                                ushort liftLevel, ushort tiltLevel, ushort delay)
        {
            // Same twelve-byte frame as the go-to-level command, with lift and tilt levels where
            // level and fade time sit there.
            byte[] bufferToBeTransfered = new byte[12];

            Array.Copy(BitConverter.GetBytes(domainObject.Id), 0, bufferToBeTransfered, 0, sizeof(uint));
            Array.Copy(BitConverter.GetBytes((ushort)domainObject.ObjectType), 0, bufferToBeTransfered, 4, sizeof(ushort));
            Array.Copy(BitConverter.GetBytes(liftLevel), 0, bufferToBeTransfered, 6, sizeof(ushort));
            Array.Copy(BitConverter.GetBytes(tiltLevel), 0, bufferToBeTransfered, 8, sizeof(ushort));
            Array.Copy(BitConverter.GetBytes(delay), 0, bufferToBeTransfered, 10, sizeof(ushort));

            var procIds = new List<uint>();
            // Unlike the go-to-level command, there is no overload taking an explicit processor;
            // .Value throws without a master processor.
            procIds.Add(domainObject.MasterProcessorId.Value);

            return new DataTransferCommand(DataTransferCommandType.PresetGoToLiftAndTiltLevels, bufferToBeTransfered, procIds.AsReadOnly());
        }

        /// <summary>
        /// Create the RemoteLimitSetAssignOpenCloseLimitCommand
        /// </summary>
        /// <param name="domainObject">The Domain DataObject on which the Remote Limit Set Go To Level is executed</param>
        /// <param name="limit">LiftLimitOpen/LiftLimitClose/TiltLimitOpen/TiltLimitClose</param>
        /// <param name="action">Assign/Clear</param>
        public static DataTransferCommand CreateRemoteLimitSetAssignOpenCloseLimitCommand(ProjectDomainObjectBase domainObject,
                                                                RemoteLimitSetAssignOpenCloseLimitCommand.RemoteLimitSetAssignOpenCloseLimit limit, 
                                                                RemoteLimitSetAssignOpenCloseLimitCommand.RemoteLimitSetAssignOpenCloseLimitLiftTiltAction action)
        {
            // Eight bytes: object id, object type, limit [6], action [7].
            byte[] bufferToBeTransfered = new byte[8];

            Array.Copy(BitConverter.GetBytes(domainObject.Id), 0, bufferToBeTransfered, 0, sizeof(uint));
            Array.Copy(BitConverter.GetBytes((ushort)domainObject.ObjectType), 0, bufferToBeTransfered, 4, sizeof(ushort));
            bufferToBeTransfered[6] = (byte) limit;
            bufferToBeTransfered[7] = (byte) action;

            var procIds = new List<uint>();
            procIds.Add(domainObject.MasterProcessorId.Value);

            return new DataTransferCommand(DataTransferCommandType.RemoteLimitSetAssignOpenCloseLimit, bufferToBeTransfered, procIds.AsReadOnly());
        }

        /// <summary>
        /// Create the RemoteLimitSetRaiseLowerCommand
        /// </summary>
        /// <param name="domainObject">The Domain DataObject on which the Remote Limit Set Go To Level is executed</param>
        /// <param name="state">NormalOrGroup1/NormalOrGroup2/NormalOrGroup3/NormalOrGroup4/NormalOrGroup5/NormalOrGroup6/NormalOrGroup7</param>
        /// <param name="command">StartMoveRaise/StartMoveLower/StartLimitSet/StartMove</param>
        /// <param name="action">Normal/Tilt/Preset/FavoritePreset</param>
        public static DataTransferCommand CreateRemoteLimitSetRaiseLowerCommand(ProjectDomainObjectBase domainObject,
                                                                RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerState state, 
                                                                RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerStartContinueCommand command,
                                                                RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerLiftTiltAction action
                                                                )
        {
            // Nine bytes: object id, object type, state [6], command [7], action [8].
            byte[] bufferToBeTransfered = new byte[9];

            Array.Copy(BitConverter.GetBytes(domainObject.Id), 0, bufferToBeTransfered, 0, sizeof(uint));
            Array.Copy(BitConverter.GetBytes((ushort)domainObject.ObjectType), 0, bufferToBeTransfered, 4, sizeof(ushort));
            bufferToBeTransfered[6] = (byte)state;
            bufferToBeTransfered[7] = (byte)command;
            bufferToBeTransfered[8] = (byte)action;

            var procIds = new List<uint>();
            procIds.Add(domainObject.MasterProcessorId.Value);

            return new DataTransferCommand(DataTransferCommandType.RemoteLimitSetRaiseLower, bufferToBeTransfered, procIds.AsReadOnly());
        }

        /// <summary>
        /// Create the RemoteLimitSetRaiseLowerStopCommand
        /// </summary>
        /// <param name="domainObject">The Domain DataObject on which the Remote Limit Set Go To Level is executed</param>
        /// <param name="state">NormalOrGroup1/NormalOrGroup2/NormalOrGroup3/NormalOrGroup4/NormalOrGroup5/NormalOrGroup6/NormalOrGroup7</param>
        /// <param name="action">StopNormal/StopTilt/StopPreset/StopFavoritePreset</param>
        public static DataTransferCommand CreateRemoteLimitSetRaiseLowerStopCommand(ProjectDomainObjectBase domainObject,
                                                                RemoteLimitSetRaiseLowerStopCommand.RemoteLimitSetRaiseLowerStopState state,
                                                                RemoteLimitSetRaiseLowerStopCommand.RemoteLimitSetRaiseLowerStopLiftTiltAction action)
        {
            // Eight bytes: object id, object type, state [6], action [7].
            byte[] bufferToBeTransfered = new byte[8];

            Array.Copy(BitConverter.GetBytes(domainObject.Id), 0, bufferToBeTransfered, 0, sizeof(uint));
            Array.Copy(BitConverter.GetBytes((ushort)domainObject.ObjectType), 0, bufferToBeTransfered, 4, sizeof(ushort));
            bufferToBeTransfered[6] = (byte)state;
            bufferToBeTransfered[7] = (byte)action;

            var procIds = new List<uint>();
            procIds.Add(domainObject.MasterProcessorId.Value);

            return new DataTransferCommand(DataTransferCommandType.RemoteLimitSetRaiseLowerStop, bufferToBeTransfered, procIds.AsReadOnly());
        }

        /// <summary>
        /// Create Ping Link Device Command
        /// </summary>
        /// <param name="domainObject"></param>
        public static DataTransferCommand CreatePingLinkDeviceCommand(ProjectDomainObjectBase domainObject)
        {
            // Six bytes: just the object id and object type.
            byte[] bufferToBeTransfered = new byte[6];

            Array.Copy(BitConverter.GetBytes(domainObject.Id), 0, bufferToBeTransfered, 0, sizeof(uint));
            Array.Copy(BitConverter.GetBytes((ushort)domainObject.ObjectType), 0, bufferToBeTransfered, 4, sizeof(ushort));

            var procIds = new List<uint>();
            procIds.Add(domainObject.MasterProcessorId.Value);

            return new DataTransferCommand(DataTransferCommandType.PingLinkDevice, bufferToBeTransfered, procIds.AsReadOnly());
        }

        /// <summary>
        /// Create the ShadeIdentifyOnInterfaceAddressCommand
        /// </summary>
        /// <param name="processor">Destination Processor</param>
        /// <param name="linkNumber">Link Number in the Processor</param>
        /// <param name="interfaceAddress">DInterfaceAddress</param>
        /// <param name="commandType">ShadeIdentify Command Type</param>
        public static DataTransferCommand CreateShadeIdentifyOnInterfaceCommand(Processor processor,
                                                                 byte linkNumber,
                                                                 byte interfaceAddress,
                                                                 ShadeIdentifyOnInterfaceAddressCommand.ShadeIdentifyCommandType commandType
            )
        {
            // Four single-byte fields: address, link, interface address and command type.
            byte[] bufferToBeTransfered = new byte[4];

            bufferToBeTransfered[0] = Convert.ToByte(processor.AddressOfProcessorInSystemZeroBased);
            bufferToBeTransfered[1] = linkNumber;
            bufferToBeTransfered[2] = interfaceAddress;
            bufferToBeTransfered[3] = (byte)commandType;

            var procIds = new List<uint>();
            procIds.Add(processor.Id);

            return new DataTransferCommand(DataTransferCommandType.ShadeIdentifyOnInterfaceAddress, bufferToBeTransfered, procIds.AsReadOnly());
        }

        /// <summary>
        /// Query Ballast Property Command Overload
        /// </summary>
        /// <param name="processor">Processor</param>
        /// <param name="processorLinkNumber">ProcessorLinkNumber</param>
        /// <param name="linkNumber">LinkNumber</param>
        /// <param name="serialNumberOfDevice">serialNumberOfDevice</param>
        /// <param name="componentNumber">componentNumber</param>
        /// <param name="ballastCommandType"></param>
        public static DataTransferCommand CreateQueryBallastPropertyCommand(Processor processor,
            byte processorLinkNumber,
            byte linkNumber,
            uint serialNumberOfDevice,
            ushort componentNumber,
            BallastCommandType ballastCommandType
            )
        {
            // Ten bytes: address [0], processor link [1], link [2], serial [3–6], fixed byte [7],
            // packed command word [8–9].
            byte[] bufferToBeTransfered = new byte[10];

            bufferToBeTransfered[0] = Convert.ToByte(processor.AddressOfProcessorInSystemZeroBased);
            bufferToBeTransfered[1] = processorLinkNumber;
            bufferToBeTransfered[2] = linkNumber;

            // Reversing BitConverter's bytes sends the serial most significant byte first on a
            // little-endian host: 0x0A0B0C0D becomes 0A 0B 0C 0D.
            Array.Copy(BitConverter.GetBytes(serialNumberOfDevice).Reverse().ToArray(), 0, bufferToBeTransfered, 3,
                       sizeof(uint));

            ushort commandCode = BallastCommandManager.Instance.CommandTypeToCommandInfoMap[ballastCommandType].CommandCode;

            // The component number is shifted left nine bits and OR-ed with the code. For example,
            // componentNumber 3 and commandCode 0x10 give 0x600 | 0x10 = 0x610.
            int bufferValue = componentNumber << 9 | commandCode;

            // Byte 7 is a constant, the same one the set builder puts at byte 8.
            bufferToBeTransfered[7] = 0x02;
            // The int's four bytes are reversed into big-endian order, and bytes 2–3 (the low 16
            // bits) are copied, so 0x610 becomes 06 10 at [8–9]. Bits above 15 are dropped: a
            // component number of 128 or more loses its top bits (128 << 9 = 0x10000).
            Array.Copy(BitConverter.GetBytes(bufferValue).Reverse().ToArray(), 2, bufferToBeTransfered, 8, sizeof(ushort));
            var procIds = new List<uint>();
            procIds.Add(processor.Id);

            return new DataTransferCommand(DataTransferCommandType.QueryBallastProperty, bufferToBeTransfered, procIds.AsReadOnly());
        }

        /// <summary>
        /// Query Ballast Property Command Overload
        /// </summary>
        /// <param name="processor">Processor</param>
        /// <param name="processorLinkNumber">ProcessorLinkNumber</param>
        /// <param name="linkNumber">LinkNumber</param>
        /// <param name="serialNumberOfDevice">serialNumberOfDevice</param>
        /// <param name="commandCode"></param>
        public static DataTransferCommand CreateQueryBallastPropertyCommand(Processor processor,
            byte processorLinkNumber,
            byte linkNumber,
            uint serialNumberOfDevice,
            ushort commandCode)
        {
            byte[] bufferToBeTransfered = new byte[10];

            bufferToBeTransfered[0] = Convert.ToByte(processor.AddressOfProcessorInSystemZeroBased);
            bufferToBeTransfered[1] = processorLinkNumber;
            bufferToBeTransfered[2] = linkNumber;

            Array.Copy(BitConverter.GetBytes(serialNumberOfDevice).Reverse().ToArray(), 0, bufferToBeTransfered, 3,
             sizeof(uint));

            bufferToBeTransfered[7] = 0x02;
            // Same ten-byte frame as the other overload, but the caller's command code goes into
            // [8–9] unchanged, most significant byte first on little-endian hosts.
            Array.Copy(BitConverter.GetBytes(commandCode).Reverse().ToArray(), 0, bufferToBeTransfered, 8, sizeof(ushort));
            var procIds = new List<uint>();
            procIds.Add(processor.Id);

            return new DataTransferCommand(DataTransferCommandType.QueryBallastProperty, bufferToBeTransfered, procIds.AsReadOnly());
        }

        /// <summary>
        /// Create the SetDTRDaliCommand
        /// </summary>
        /// <param name="processor">Processor</param>
        /// <param name="processorLinkNumber">ProcessorLinkNumber</param>
        /// <param name="linkNumber">Link Number in the Processor</param>
        /// <param name="serialNumberOfDevice">Serial Number of the device</param>                                                              
        /// <param name="valueToSet">Value to set for the DTR register.</param>
        public static DataTransferCommand CreateSetDaliDTRCommand(Processor processor,
            byte processorLinkNumber,
            byte linkNumber,
            uint serialNumberOfDevice,
            byte valueToSet)
        {
            // The register value is OR-ed into the SetDTR command code, so any value bits that
            // overlap the code's own bits merge with them. The result is cast to ushort when
            // passed on.
            var commandCode = BallastCommandManager.Instance.CommandTypeToCommandInfoMap[BallastCommandType.SetDTR].CommandCode|valueToSet;
            // The frequency from the same SetDTR entry is passed on and cast to byte.
            var commandFrequency = BallastCommandManager.Instance.CommandTypeToCommandInfoMap[BallastCommandType.SetDTR].Frequency;

            return CreateSetBallastPropertyCommand(processor, processorLinkNumber, linkNumber, serialNumberOfDevice, (ushort)commandCode, (byte)commandFrequency);
        }

        /// <summary>
        /// Create the SetBallastPropertyCommand
        /// </summary>
        /// <param name="processor">Destination Processor</param>
        /// <param name="processorLinkNumber">Processor Link Number in the Processor</param>
        /// <param name="linkNumber">Link Number in the Processor</param>
        /// <param name="serialNumberOfDevice">Serial Number of the device</param>        
        /// <param name="componentNumber">Assigned Component Number in a RFX link</param>                                                              
        /// <param name="commandType">Type of the command to be set on the ballast</param>
        public static DataTransferCommand CreateSetBallastPropertyCommand(Processor processor,
            byte processorLinkNumber,
            byte linkNumber,
            uint serialNumberOfDevice,
            ushort componentNumber,
            BallastCommandType commandType)
        {
            var commandCode = BallastCommandManager.Instance.CommandTypeToCommandInfoMap[commandType].CommandCode;
            // Packs the component number as the query builder does: shifted left nine bits and
            // OR-ed with the code. The ushort cast below keeps only the low 16 bits.
            int bufferValue = componentNumber << 9 | commandCode;
            var commandFrequency = BallastCommandManager.Instance.CommandTypeToCommandInfoMap[commandType].Frequency;

            return CreateSetBallastPropertyCommand(processor, processorLinkNumber, linkNumber, serialNumberOfDevice, (ushort)bufferValue, (byte)commandFrequency);
        }

        /// <summary>
        /// Create the SetBallastPropertyCommand
        /// </summary>
        /// <param name="processor">Destination Processor</param>
        /// <param name="processorLinkNumber">Processor Link Number in the Processor</param>
        /// <param name="linkNumber">Link Number in the Processor</param>
        /// <param name="serialNumberOfDevice">Serial Number of the device</param>                                                              
        /// <param name="commandCode">Code for the command to be sent</param>
        /// <param name="commandFrequency">Command Frequency</param>
        public static DataTransferCommand CreateSetBallastPropertyCommand(Processor processor,
            byte processorLinkNumber,
            byte linkNumber,
            uint serialNumberOfDevice,
            ushort commandCode,
            byte commandFrequency)
        {
            // Eleven bytes: address, processor link, link, serial [3–6] reversed, frequency [7],
            // fixed byte [8], command word [9–10] reversed. Compared with the query frame, the
            // frequency byte moves the fixed byte and the command word one place later.
            byte[] bufferToBeTransfered = new byte[11];

            bufferToBeTransfered[0] = Convert.ToByte(processor.AddressOfProcessorInSystemZeroBased);
            bufferToBeTransfered[1] = processorLinkNumber;
            bufferToBeTransfered[2] = linkNumber;

            Array.Copy(BitConverter.GetBytes(serialNumberOfDevice).Reverse().ToArray(), 0, bufferToBeTransfered, 3,
                       sizeof(uint));
            bufferToBeTransfered[7] = commandFrequency;
            bufferToBeTransfered[8] = 0x02;
           
            Array.Copy(BitConverter.GetBytes(commandCode).Reverse().ToArray(), 0, bufferToBeTransfered, 9, sizeof(ushort));

            var procIds = new List<uint>();
            procIds.Add(processor.Id);

            return new DataTransferCommand(DataTransferCommandType.SetBallastProperty, bufferToBeTransfered, procIds.AsReadOnly());
        }

        /// <summary>
        /// Create the GoToLoadStateCommand for the master processor of the domain object
        /// </summary>
        public static DataTransferCommand CreateGoToLoadStateCommand(ProjectDomainObjectBase domainObject,
                                                                  ushort? level, 
                                                                  ushort fadeTime,
                                                                  ushort delay, 
                                                                  double? chromaticityX, 
                                                                  double? chromaticityY,
                                                                  byte? vibrancy,
                                                                  int? warmDimCurveId,
                                                                  ushort? cct,
                                                                  DeviceCommandTargetType commandTargetType = DeviceCommandTargetType.Processor)
        {
            return CreateGoToLoadStateCommand(domainObject, level, fadeTime, delay, chromaticityX, chromaticityY, vibrancy, warmDimCurveId, cct, domainObject.MasterProcessorId.Value, commandTargetType);
        }

        /// <summary>
        /// Create the GoToLoadStateCommand
        /// </summary>
        public static DataTransferCommand CreateGoToLoadStateCommand(ProjectDomainObjectBase domainObject,
                                                                  ushort? level,
                                                                  ushort fadeTime,
                                                                  ushort delay,
                                                                  double? chromaticityX,
                                                                  double? chromaticityY,
                                                                  byte? vibrancy,
                                                                  int? warmDimCurveId,
                                                                  ushort? cct,
                                                                  uint processorID,
                                                                  DeviceCommandTargetType commandTargetType = DeviceCommandTargetType.Processor)
        {
            // Twenty-four bytes: id [0–3], type [4–5], level [6–7], fade [8–9], delay [10–11],
            // chromaticity x [12–13] and y [14–15], vibrancy [16], warm-dim curve id [17–20], CCT
            // [21–22], flags [23]. Absent optional values are written as zero, and the flags byte
            // tells them apart from real zeros.
            byte[] bufferToBeTransfered = new byte[24];

            Array.Copy(BitConverter.GetBytes(domainObject.Id), 0, bufferToBeTransfered, 0, sizeof(uint));
            Array.Copy(BitConverter.GetBytes((ushort)domainObject.ObjectType), 0, bufferToBeTransfered, 4, sizeof(ushort));
            Array.Copy(BitConverter.GetBytes(level ?? 0), 0, bufferToBeTransfered, 6, sizeof(ushort));
            Array.Copy(BitConverter.GetBytes(fadeTime), 0, bufferToBeTransfered, 8, sizeof(ushort));
            Array.Copy(BitConverter.GetBytes(delay), 0, bufferToBeTransfered, 10, sizeof(ushort));
            // Chromaticity is converted through Utilities.GetCIE1931DatabaseFriendlyValue, and
            // only the first two bytes of its BitConverter form are copied.
            Array.Copy(BitConverter.GetBytes(chromaticityX.HasValue ? Utilities.GetCIE1931DatabaseFriendlyValue(chromaticityX.Value) : 0), 0, bufferToBeTransfered, 12, sizeof(ushort));
            Array.Copy(BitConverter.GetBytes(chromaticityY.HasValue ? Utilities.GetCIE1931DatabaseFriendlyValue(chromaticityY.Value) : 0), 0, bufferToBeTransfered, 14, sizeof(ushort));
            bufferToBeTransfered[16] = vibrancy.HasValue ? vibrancy.Value : (byte)0;
            Array.Copy(BitConverter.GetBytes(warmDimCurveId ?? 0), 0, bufferToBeTransfered, 17, sizeof(int));
            Array.Copy(BitConverter.GetBytes(cct ?? 0), 0, bufferToBeTransfered, 21, sizeof(ushort));

            // Flags telling which of the fields above are set
            var fieldFlags = new BitArray(8, false);
            // Bits follow the field order. Fade time and delay are flagged only when non-zero, so
            // an explicit zero fade or delay looks the same as an absent one. Both chromaticity
            // coordinates share one bit, set if either is given, and bit 7 is always clear.
            fieldFlags[0] = level.HasValue;
            fieldFlags[1] = fadeTime != 0;
            fieldFlags[2] = delay != 0;
            fieldFlags[3] = chromaticityX.HasValue || chromaticityY.HasValue;
            fieldFlags[4] = vibrancy.HasValue;
            fieldFlags[5] = warmDimCurveId.HasValue;
            fieldFlags[6] = cct.HasValue;

            byte[] fieldFlagsByte = new byte[1];
            // BitArray.CopyTo puts bit 0 in the least significant bit. For example, level and CCT
            // set with everything else absent or zero gives 0x01 | 0x40 = 0x41.
            fieldFlags.CopyTo(fieldFlagsByte, 0);
            bufferToBeTransfered[23] = fieldFlagsByte[0];

            var procIds = new List<uint> { processorID };

            // The only factory that records a command target type, through the constructor that
            // chains the validating one.
            return new DataTransferCommand(DataTransferCommandType.GoToLoadState, bufferToBeTransfered, procIds.AsReadOnly(), commandTargetType);
        }

        /// <summary>
        /// Executes the command and validates the connection when it failed
        /// </summary>
        public MessageResult Execute()
        {
            // A command cancelled before it starts is never sent, and Execute returns null.
            // Callers must treat null as cancelled, not as success.
            if (cancellationToken.IsCancellationRequested)
            {
                return null;
            }

            MessageResult result = ExecuteInternal();

            // Cancellation during the run also yields null. Any result is discarded and the
            // connection check is skipped.
            if (cancellationToken.IsCancellationRequested)
            {
                return null;
            }

            // Only a non-null failed result triggers the compatibility test. Reading SystemIds
            // here may derive and cache system ids from processorIds.
            if (result != null && result.Failed)
            {
                ProcIPLConnectionValidator.Instance.GetIPLCompatibilityTestResultAndRaiseUpdateEvent(processorIds, SystemIds, cancellationToken);
            }

            return result;
        }

        private MessageResult ExecuteInternal()
        {
            MessageResult result = null;

            // BeforeExecute runs outside the try, so an exception it throws propagates, and
            // neither the server call nor AfterExecute happens.
            DeviceCommandManager.GetInstance.BeforeExecute(this);
            try
            {
                // The device command server receives this whole command, so it reads the type,
                // buffer, target ids and CommandTargetType through the public properties.
                result = RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance).GetDeviceCommandServer().Execute(this, cancellationToken);
            }
            catch (NoIPAddressWithProcessorsFoundException)
            {
                // This exception alone propagates unchanged, and AfterExecute is not called for
                // it.
                throw;
            }
            catch (Exception ex)
            {
                // Every other exception is reported to the command manager and the exception
                // processor. It then becomes a failed result carrying the exception, so Execute
                // sees Failed and runs the connection check.
                DeviceCommandManager.GetInstance.HandleException(this, ex);
                ExceptionProcessor.ProcessException(ex, ExceptionSeverity.Error);
                if (result == null)
                {
                    result = new MessageResult();
                }
                result.Failed = true;
                result.AddException(ex);
            }
            // Runs after both a normal return and a handled exception, before the result is handed
            // back.
            DeviceCommandManager.GetInstance.AfterExecute(this);

            return result;
        }
    }
}
