/*
 * Base class for communication-port data that turns a port's reply, prompt and monitoring settings
 * into 0-or-1 values for the processor. Some monitoring bits come from dedicated boolean
 * properties and others from the PortMonitoringFlags set. A fixed group is always sent as 0, and
 * the valid-data flag is always sent as 1. The port's command processors are packed into a flat
 * byte array of 32-bit values, and their count and the number of monitorable objects are sent
 * alongside. Derived classes pass the Port in, and the reference is held until Dispose clears it.
 */
using System;
using System.Collections.Generic;
using System.Text;
 

using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    public abstract class PortData : DataObjectBase
        {
            private Port port;

            protected PortData(Belridor.Gulliver.Infrastructure.DomainObjectFramework.IDomainObject domainObject)
                : base(domainObject)
            {
             
                // The field is private, so derived classes reach port settings only through these
                // getters.
                port = domainObject as Port;
            }

            public Int64  ReplyState
            {
                get
                {
                    // Convert.ToUInt32 on a bool yields 1 for true and 0 for false, the encoding
                    // that every flag getter here uses.
                    return Convert.ToUInt32( port.IsSystemReplyOn );
                }
            }

            public Int64  PromptState
            {
                get
                {
                    return Convert.ToUInt32( port.IsSystemPromptOn );
                }
            }

            //this is only bit of mon flags that should be communicated with processor
            // all others should be 0
            public Int64 DiagMonitoring
            {
                get
                {
                    // Each flag getter tests a single bit with IsSet, so other bits set in
                    // PortMonitoringFlags never leak into the value.
                    return Convert.ToUInt32( port.PortMonitoringFlags.IsSet( PortMonitoringFlags.DiagMonitoring ) );
                }
            }

            //All others are analytics
            public Int64 EventMonitoring
            {
                get
                {
                    return Convert.ToUInt32( port.PortMonitoringFlags.IsSet( PortMonitoringFlags.EventMonitoring ) );
                }
            }

            public Int64 ButtonMon
            {
                get
                {
                    // Button, LED, zone and occupancy monitoring come from the port's own boolean
                    // properties rather than from PortMonitoringFlags.
                    return Convert.ToUInt32( port.IsButtonMonitoringOn );
                }
            }

            public Int64 LedMon
            {
                get
                {
                    return Convert.ToUInt32( port.IsLEDMonitoringOn );
                }
            }

            public Int64 ZoneMon
            {
                get
                {
                    return Convert.ToUInt32( port.IsZoneMonitoringOn );
                }
            }

            public Int64 OccMon
            {
                get
                {
                    return Convert.ToUInt32( port.IsOccupancyMonitoringOn );
                }
            }
            public Int64 PhotoMon
            {
                get
                {
                    // Photo, scene, timeclock, system variable, device, address, sequence, HVAC
                    // and mode monitoring each map to one PortMonitoringFlags bit.
                    return Convert.ToUInt32( port.PortMonitoringFlags.IsSet( PortMonitoringFlags.PhotoMon ) );
                }
            }

            public Int64 SceneMon
            {
                get
                {
                    return Convert.ToUInt32( port.PortMonitoringFlags.IsSet( PortMonitoringFlags.SceneMon ) );
                }
            }

            public Int64 TimeclockMon
            {
                get
                {
                    return Convert.ToUInt32( port.PortMonitoringFlags.IsSet( PortMonitoringFlags.TimeclockMon ) );
                }
            }

            public Int64 SysVarMon
            {
                get
                {
                    return Convert.ToUInt32( port.PortMonitoringFlags.IsSet( PortMonitoringFlags.SysVarMon ) );
                }
            }

            public Int64 DeviceMon
            {
                get
                {
                    return Convert.ToUInt32( port.PortMonitoringFlags.IsSet( PortMonitoringFlags.DeviceMon ) );
                }
            }

            public Int64 AddressMon
            {
                get
                {
                    return Convert.ToUInt32( port.PortMonitoringFlags.IsSet( PortMonitoringFlags.AddressMon ) );
                }
            }

            public Int64 SequenceMon
            {
                get
                {
                    return Convert.ToUInt32( port.PortMonitoringFlags.IsSet( PortMonitoringFlags.SequenceMon ) );
                }
            }

            public Int64 HvacMon
            {
                get
                {
                    return Convert.ToUInt32( port.PortMonitoringFlags.IsSet( PortMonitoringFlags.HVACMon ) );
                }
            }

            public Int64 ModeMon
            {
                get
                {
                    return Convert.ToUInt32( port.PortMonitoringFlags.IsSet( PortMonitoringFlags.ModeMon ) );
                }
            }

            public Int64 PresetXferMon
            {
                get
                {
                    // From here through TemperatureSensorMon, the value is fixed at 0 whatever the
                    // port's settings are.
                    return 0;
                }
            }

            public Int64 L1RuntimePropMon
            {
                get
                {
                    return 0;
                }
            }

            public Int64 L2RuntimePropMon
            {
                get
                {
                    return 0;
                }
            }

            public Int64 DiagErrorMon
            {
                get
                {
                    return 0;
                }
            }

            public Int64 ShadegrpMon
            {
                get
                {
                    return 0;
                }
            }

            public Int64 PartiWallMon
            {
                get
                {
                    return 0;
                }
            }

            public Int64 SystemMon
            {
                get
                {
                    return 0;
                }
            }

            public Int64 HyperionSensorGrpMon
            {
                get
                {
                    return 0;
                }
            }

            public Int64 TemperatureSensorMon
            {
                get
                {
                    return 0;
                }
            }

            public Int64 ValidDataFlag
            {
                get
                {
                    // Constant 1 for every port; no port setting affects it.
                    return 1;
                }
            }

            public Int64 IsMultiAreaIntegration
            {
                get
                {
                    // MultiAreaIntegration is cast to uint and then widened, so its underlying
                    // numeric value is what gets sent.
                    return (uint) port.MultiAreaIntegration ;
                }
            }

            public Byte[] CommandProcessors //as u32 array
            {
                get
                {
                    // Each entry of CommandProcessorsValues contributes its value as four bytes in
                    // the machine's byte order, and the keys are dropped. For example, values 5
                    // and 7 on a little-endian machine give 05 00 00 00 07 00 00 00. Entries
                    // follow the collection's enumeration order, and an empty collection yields an
                    // empty array.
                    List<Byte> cmdProcList = new List<byte>();

                    foreach (KeyValuePair<int, uint> item in port.CommandProcessorsValues)
                    {
                        cmdProcList.AddRange(BitConverter.GetBytes(item.Value));
                    }

                    return cmdProcList.ToArray();
                }
            }

            public Int64 ActualNumberOfCommandProcessors
            {
                get
                {
                    // Taken from the port itself rather than computed from CommandProcessors.
                    return port.ActualNumberOfCommandProcessors ;
                }
            }

            public Int64 NumberOfMonitoringObjects
            {
                get
                {
                    // GetMonitorableObjects is called afresh on each read, and only its Count is
                    // sent.
                    return port.GetMonitorableObjects().Count;
                }
            }

            const Int64 defaultValue = 1;

            /// <summary>
            /// Releases the port reference only for an explicit dispose while isDisposed is still
            /// false, then calls the base class.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (!isDisposed)
                {
                    if (disposing)
                    {
                        port = null;
                    }
                    base.Dispose(disposing);
                }
            }
        }
}
