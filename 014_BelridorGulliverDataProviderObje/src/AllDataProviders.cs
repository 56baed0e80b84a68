/*
 * Turns lighting and shade design objects into controller records, with one provider class for
 * each kind of source object, each derived from DataProviderBase. Every provider names its source
 * ObjectType, passes its system ids straight to the base constructor, and turns one domain object
 * into a new one-element list that holds a matching record built from that object. Six providers
 * share ButtonPushAssignment as their source and override IsObjectToBeWritten, so each one only
 * takes assignments whose processor command type fits it. This splits one pool of button
 * assignments across several record kinds. The other providers add no filter and leave selection
 * entirely to the base.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Produces one ReceptacleControlStationDeviceData per ReceptacleControlStationDevice object.
    /// It adds no selection rule, so which objects reach GetDataObjects is decided by the base
    /// alone.
    /// </summary>
    public class ReceptacleControlStationDeviceDataProvider : DataProviderBase
    {
        /// <summary>
        /// Keeps no state of its own. The system ids go to the base unchanged, so an empty or null
        /// sequence is handled however the base handles it.
        /// </summary>
        public ReceptacleControlStationDeviceDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        /// <summary>
        /// Fixed for each class. Changing it points the provider at a different kind of domain
        /// object, but GetDataObjects would still build the same record type from it.
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.ReceptacleControlStationDevice;
            }
        }



        /// <summary>
        /// Returns a new list on each call, holding exactly one record built from the given object.
        /// Nothing is cached between calls, so calling it twice for the same object gives two
        /// separate records.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new ReceptacleControlStationDeviceData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Pairs RecurringExceptionSchedule objects with RecurringExceptionScheduleData records, one
    /// record per object. There is no override of IsObjectToBeWritten, so it filters no further
    /// than the base.
    /// </summary>
    public class RecurringExceptionScheduleDataProvider : DataProviderBase
    {
        public RecurringExceptionScheduleDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.RecurringExceptionSchedule;
            }
        }



        /// <summary>
        /// The IList return type allows several records per object, but this override always yields
        /// exactly one.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new RecurringExceptionScheduleData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Maps each RentableSpaceAreaList object to a single RentableSpaceAreaListData record and adds
    /// no selection logic.
    /// </summary>
    public class RentableSpaceAreaListDataProvider : DataProviderBase
    {
        public RentableSpaceAreaListDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.RentableSpaceAreaAssociation;
            }
        }



        /// <summary>
        /// The domain object is handed to the record constructor as an IDomainObject, with no cast,
        /// so any conversion or validation happens in the record type.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new RentableSpaceAreaListData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Maps each RentableSpace object to one RentableSpaceData record. The area list and
    /// programming criteria have their own providers, so this one covers only the space object
    /// itself.
    /// </summary>
    public class RentableSpaceDataProvider : DataProviderBase
    {
        public RentableSpaceDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.RentableSpace;
            }
        }



        /// <summary>
        /// Builds one RentableSpaceData record per call from the object the base passes in.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new RentableSpaceData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Maps each RentableSpaceProgrammingCriteria object to one
    /// RentableSpaceProgrammingCriteriaData record, relying on the base for which objects are
    /// written.
    /// </summary>
    public class RentableSpaceProgrammingCriteriaDataProvider : DataProviderBase
    {
        public RentableSpaceProgrammingCriteriaDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.RentableSpaceProgrammingCriteria;
            }
        }



        /// <summary>
        /// Single-record result; a new list is built each time.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new RentableSpaceProgrammingCriteriaData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Maps each ReusableRoutine object to one ReusableRoutineData record. RoutineEventAssociation
    /// objects are handled by a separate provider further down.
    /// </summary>
    public class ReusableRoutineDataProvider : DataProviderBase
    {
        public ReusableRoutineDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.ReusableRoutine;
            }
        }



        /// <summary>
        /// Wraps the given object in one ReusableRoutineData record inside a new list.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new ReusableRoutineData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Maps each RFController object to one RFControllerData record with no extra filter.
    /// </summary>
    public class RFControllerDataProvider : DataProviderBase
    {
        public RFControllerDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.RFController;
            }
        }



        /// <summary>
        /// One record per controller object; the list never holds more than that one entry.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new RFControllerData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Maps each RFDaylightingSensorConnection object to one RFDaylightingSensorConnectionData
    /// record. It is one of four RF sensor connection providers that differ only in their source
    /// type and record type.
    /// </summary>
    public class RFDaylightingSensorConnectionDataProvider : DataProviderBase
    {
        public RFDaylightingSensorConnectionDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.RFDaylightingSensorConnection;
            }
        }



        /// <summary>
        /// Builds the single daylighting connection record from the object passed in.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new RFDaylightingSensorConnectionData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Maps each RFOccupancyVacancySensorConnection object to one
    /// RFOccupancyVacancySensorConnectionData record, using the base's selection unchanged.
    /// </summary>
    public class RFOccupancyVacancySensorConnectionDataProvider : DataProviderBase
    {
        public RFOccupancyVacancySensorConnectionDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.RFOccupancyVacancySensorConnection;
            }
        }



        /// <summary>
        /// Returns a one-element list with a new record for the given connection object.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new RFOccupancyVacancySensorConnectionData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Maps each RFPropertyAddress object to one RFPropertyAddressData record.
    /// </summary>
    public class RFPropertyAddressDataProvider : DataProviderBase
    {
        public RFPropertyAddressDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.RFPropertyAddress;
            }
        }



        /// <summary>
        /// One record per object, created on each call.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new RFPropertyAddressData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Maps each RFShadowSensorConnection object to one RFShadowSensorConnectionData record, with
    /// the same shape as the other RF sensor connection providers.
    /// </summary>
    public class RFShadowSensorConnectionDataProvider : DataProviderBase
    {
        public RFShadowSensorConnectionDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.RFShadowSensorConnection;
            }
        }



        /// <summary>
        /// Builds the single shadow sensor connection record from the given object.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new RFShadowSensorConnectionData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Maps each RFTemperatureSensorConnection object to one RFTemperatureSensorConnectionData
    /// record.
    /// </summary>
    public class RFTemperatureSensorConnectionDataProvider : DataProviderBase
    {
        public RFTemperatureSensorConnectionDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.RFTemperatureSensorConnection;
            }
        }



        /// <summary>
        /// Returns a new one-element list for the given temperature sensor connection.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new RFTemperatureSensorConnectionData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Maps each RoutineEventAssociation object to one RoutineEventAssociationData record, apart
    /// from the ReusableRoutine provider that writes the routines themselves.
    /// </summary>
    public class RoutineEventAssociationDataProvider : DataProviderBase
    {
        public RoutineEventAssociationDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.RoutineEventAssociation;
            }
        }



        /// <summary>
        /// One association record per object, built on each call.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new RoutineEventAssociationData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Maps each SceneController object to one SceneControllerData record. Scenes themselves are
    /// written by SceneDataProvider below.
    /// </summary>
    public class SceneControllerDataProvider : DataProviderBase
    {
        public SceneControllerDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.SceneController;
            }
        }



        /// <summary>
        /// Wraps the scene controller object in one new record.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new SceneControllerData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Maps each Scene object to one SceneData record with no filtering beyond the base.
    /// </summary>
    public class SceneDataProvider : DataProviderBase
    {
        public SceneDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.Scene;
            }
        }



        /// <summary>
        /// Returns exactly one SceneData record for the given scene.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new SceneData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Maps each Schedule object to one ScheduleData record. Recurring exception schedules are a
    /// separate ObjectType with their own provider above.
    /// </summary>
    public class ScheduleDataProvider : DataProviderBase
    {
        public ScheduleDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.Schedule;
            }
        }



        /// <summary>
        /// One schedule record per object, in a new list.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new ScheduleData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Maps each SecurityMode object to one SecurityModeData record.
    /// </summary>
    public class SecurityModeDataProvider : DataProviderBase
    {
        public SecurityModeDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.SecurityMode;
            }
        }



        /// <summary>
        /// Builds the single security mode record from the object passed in.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new SecurityModeData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Writes a SendOutputStringParameterData record only for button push assignments whose
    /// processor command type is SendOutputString. Assignments with any other command type are
    /// skipped by this provider.
    /// </summary>
    public class SendOutputStringParameterDataProvider : DataProviderBase
    {
        public SendOutputStringParameterDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        /// <summary>
        /// Shared with five other providers in this file. The IsObjectToBeWritten override below,
        /// not this type, is what stops each of them from writing every assignment.
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.PresetAssignment;
            }
        }

        /// <summary>
        /// Both tests must pass. Because &amp;&amp; short-circuits, the cast to PresetAssignment
        /// only runs for objects the base already accepted, and an accepted object that is not a
        /// PresetAssignment would throw InvalidCastException here. Example: an assignment whose
        /// command type is SetActiveSlider passes the base check but fails the equality, so it gets
        /// no record from this provider.
        /// </summary>
        protected override bool IsObjectToBeWritten(IDomainObject domainObject)
        {
            return base.IsObjectToBeWritten(domainObject) && ((PresetAssignment)domainObject).GetProcessorAssignmentCommandType() == AssignmentCommandType.SendOutputString;
        }

        /// <summary>
        /// Builds the record without checking the command type again. The test above is the only
        /// place this provider checks it.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new SendOutputStringParameterData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Maps each SensorAssociation object to one SensorAssociationData record, with no selection
    /// beyond the base.
    /// </summary>
    public class SensorAssociationDataProvider : DataProviderBase
    {
        public SensorAssociationDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.SensorAssociation;
            }
        }



        /// <summary>
        /// One association record per object, created fresh on each call.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new SensorAssociationData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Maps each SensorCalibration object to one SensorCalibrationData record.
    /// </summary>
    public class SensorCalibrationDataProvider : DataProviderBase
    {
        public SensorCalibrationDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.SensorCalibration;
            }
        }



        /// <summary>
        /// Wraps the calibration object in one new record.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new SensorCalibrationData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Maps each Sensor object to one SensorData record. Groups, modes, settings and calibrations
    /// of sensors each have their own provider in this file.
    /// </summary>
    public class SensorDataProvider : DataProviderBase
    {
        public SensorDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.Sensor;
            }
        }



        /// <summary>
        /// Returns a one-element list with the sensor record.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new SensorData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Maps each SensorGroup object to one SensorGroupData record.
    /// </summary>
    public class SensorGroupDataProvider : DataProviderBase
    {
        public SensorGroupDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.SensorGroup;
            }
        }



        /// <summary>
        /// Builds the single sensor group record from the given object.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new SensorGroupData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Maps each SensorLinkAssociation object to one SensorLinkAssociationData record, separately
    /// from the plain SensorAssociation provider above.
    /// </summary>
    public class SensorLinkAssociationDataProvider : DataProviderBase
    {
        public SensorLinkAssociationDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.SensorLinkAssociation;
            }
        }



        /// <summary>
        /// One link association record per object.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new SensorLinkAssociationData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Maps each SensorMode object to one SensorModeData record, while SensorModeManager objects go
    /// through the next provider.
    /// </summary>
    public class SensorModeDataProvider : DataProviderBase
    {
        public SensorModeDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.SensorMode;
            }
        }



        /// <summary>
        /// Returns a new one-element list with the sensor mode record.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new SensorModeData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Maps each SensorModeManager object to one SensorModeManagerData record.
    /// </summary>
    public class SensorModeManagerDataProvider : DataProviderBase
    {
        public SensorModeManagerDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.SensorModeManager;
            }
        }



        /// <summary>
        /// Builds the single manager record from the object passed in.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new SensorModeManagerData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Maps each SensorSettings object to one SensorSettingsData record with no extra filter.
    /// </summary>
    public class SensorSettingsDataProvider : DataProviderBase
    {
        public SensorSettingsDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.SensorSettings;
            }
        }



        /// <summary>
        /// One settings record per object, created on each call.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new SensorSettingsData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Maps each Sequence object to one SequenceData record. Steps and the button assignments that
    /// drive sequences are written by separate providers.
    /// </summary>
    public class SequenceDataProvider : DataProviderBase
    {
        public SequenceDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.Sequence;
            }
        }



        /// <summary>
        /// Wraps the sequence object in one new record.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new SequenceData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Writes a SequenceGoToParameterData record only for button push assignments whose processor
    /// command type passes IsSequenceGoToCommand.
    /// </summary>
    public class SequenceGoToParameterDataProvider : DataProviderBase
    {
        public SequenceGoToParameterDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        /// <summary>
        /// ButtonPushAssignment again, so the filter below decides which assignments this provider
        /// writes.
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.PresetAssignment;
            }
        }

        /// <summary>
        /// Uses a predicate rather than one equality test, so it accepts every command type that
        /// IsSequenceGoToCommand reports true for. SequenceParameterDataProvider uses
        /// IsSequenceCommand, and an assignment that satisfies both predicates would get a record
        /// from each provider. The base check runs first, so the PresetAssignment cast only applies
        /// to objects the base accepted.
        /// </summary>
        protected override bool IsObjectToBeWritten(IDomainObject domainObject)
        {
            return base.IsObjectToBeWritten(domainObject) && ((PresetAssignment)domainObject).GetProcessorAssignmentCommandType().IsSequenceGoToCommand();
        }

        /// <summary>
        /// Builds the go-to parameter record with no further check of the command.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new SequenceGoToParameterData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Writes a SequenceParameterData record only for button push assignments whose processor
    /// command type passes IsSequenceCommand.
    /// </summary>
    public class SequenceParameterDataProvider : DataProviderBase
    {
        public SequenceParameterDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        /// <summary>
        /// Same source type as the other command-specific providers; only the filter below sets
        /// this one apart.
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.PresetAssignment;
            }
        }

        /// <summary>
        /// The base check comes first and short-circuits, so objects the base rejects are never
        /// cast. Accepted objects must be PresetAssignment instances, or the cast throws. Any
        /// command type for which IsSequenceCommand returns false yields no record here.
        /// </summary>
        protected override bool IsObjectToBeWritten(IDomainObject domainObject)
        {
            return base.IsObjectToBeWritten(domainObject) && ((PresetAssignment)domainObject).GetProcessorAssignmentCommandType().IsSequenceCommand();
        }

        /// <summary>
        /// One sequence parameter record per accepted assignment.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new SequenceParameterData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Maps each SequenceStep object to one SequenceStepData record, using the base's selection
    /// unchanged.
    /// </summary>
    public class SequenceStepDataProvider : DataProviderBase
    {
        public SequenceStepDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.SequenceStep;
            }
        }



        /// <summary>
        /// Returns a one-element list with the step record.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new SequenceStepData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Writes a SetActiveSliderParameterData record only for button push assignments whose
    /// processor command type is exactly SetActiveSlider.
    /// </summary>
    public class SetActiveSliderParameterDataProvider : DataProviderBase
    {
        public SetActiveSliderParameterDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        /// <summary>
        /// Shared source type; selection happens in IsObjectToBeWritten.
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.PresetAssignment;
            }
        }

        /// <summary>
        /// Exact equality, so only SetActiveSlider matches. For example, a SendOutputString
        /// assignment is rejected here and accepted by SendOutputStringParameterDataProvider
        /// instead. The cast runs only after the base check succeeds.
        /// </summary>
        protected override bool IsObjectToBeWritten(IDomainObject domainObject)
        {
            return base.IsObjectToBeWritten(domainObject) && ((PresetAssignment)domainObject).GetProcessorAssignmentCommandType() == AssignmentCommandType.SetActiveSlider;
        }

        /// <summary>
        /// Builds the slider parameter record without checking the command type again.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new SetActiveSliderParameterData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Writes a SetHyperionModeParameterData record only for button push assignments whose
    /// processor command type is SetHyperionMode.
    /// </summary>
    public class SetHyperionModeParameterDataProvider : DataProviderBase
    {
        public SetHyperionModeParameterDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        /// <summary>
        /// Shares ButtonPushAssignment with the other command-specific providers.
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.PresetAssignment;
            }
        }

        /// <summary>
        /// Requires both the base acceptance and an exact SetHyperionMode command type. The cast
        /// assumes every accepted object is a PresetAssignment.
        /// </summary>
        protected override bool IsObjectToBeWritten(IDomainObject domainObject)
        {
            return base.IsObjectToBeWritten(domainObject) && ((PresetAssignment)domainObject).GetProcessorAssignmentCommandType() == AssignmentCommandType.SetHyperionMode;
        }

        /// <summary>
        /// One SetHyperionMode parameter record per accepted assignment.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new SetHyperionModeParameterData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Writes a SetTimeclockStateParameterData record only for button push assignments whose
    /// processor command type is SetTimeclockState.
    /// </summary>
    public class SetTimeclockStateParameterDataProvider : DataProviderBase
    {
        public SetTimeclockStateParameterDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        /// <summary>
        /// Shared source type; the filter below narrows it to one command.
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.PresetAssignment;
            }
        }

        /// <summary>
        /// Exact equality on SetTimeclockState after the base check. Because &amp;&amp;
        /// short-circuits, objects the base rejects are never cast to PresetAssignment.
        /// </summary>
        protected override bool IsObjectToBeWritten(IDomainObject domainObject)
        {
            return base.IsObjectToBeWritten(domainObject) && ((PresetAssignment)domainObject).GetProcessorAssignmentCommandType() == AssignmentCommandType.SetTimeClockState;
        }

        /// <summary>
        /// Builds the timeclock state record from the accepted assignment.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new SetTimeclockStateParameterData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Maps each ShadeFixture object to one ShadeFixtureData record with no filter beyond the base.
    /// </summary>
    public class ShadeFixtureDataProvider : DataProviderBase
    {
        public ShadeFixtureDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.ShadeFixture;
            }
        }



        /// <summary>
        /// Returns a new one-element list with the fixture record.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new ShadeFixtureData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Maps each ShadeGroupButtonGroupTemplate object to one ShadeGroupButtonGroupTemplateData
    /// record.
    /// </summary>
    public class ShadeGroupButtonGroupTemplateDataProvider : DataProviderBase
    {
        public ShadeGroupButtonGroupTemplateDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.ShadeGroupButtonGroupTemplate;
            }
        }



        /// <summary>
        /// Wraps the template object in one new record.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new ShadeGroupButtonGroupTemplateData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Maps each ShadeGroup object to one ShadeGroupData record. Its templates and sensor
    /// associations have their own providers.
    /// </summary>
    public class ShadeGroupDataProvider : DataProviderBase
    {
        public ShadeGroupDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.ShadeGroup;
            }
        }



        /// <summary>
        /// One shade group record per object, created on each call.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new ShadeGroupData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Maps each ShadeGroupSensorAssociation object to one ShadeGroupSensorAssociationData record.
    /// </summary>
    public class ShadeGroupSensorAssociationDataProvider : DataProviderBase
    {
        public ShadeGroupSensorAssociationDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.ShadeGroupSensorAssociation;
            }
        }



        /// <summary>
        /// Builds the single association record from the given object.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new ShadeGroupSensorAssociationData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Maps each ShadeSwitchLegController object to one ShadeSwitchLegControllerData record,
    /// separately from the switch legs handled by the last provider.
    /// </summary>
    public class ShadeSwitchLegControllerDataProvider : DataProviderBase
    {
        public ShadeSwitchLegControllerDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.ShadeSwitchLegController;
            }
        }



        /// <summary>
        /// Returns a one-element list with the controller record.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new ShadeSwitchLegControllerData(domainObject)
            };
        }
    }
}

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Maps each ShadeSwitchLeg object to one ShadeSwitchLegData record, relying on the base for
    /// which legs are written.
    /// </summary>
    public class ShadeSwitchLegDataProvider : DataProviderBase
    {
        public ShadeSwitchLegDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.ShadeSwitchLeg;
            }
        }



        /// <summary>
        /// One switch leg record per object, in a list built new on each call.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new ShadeSwitchLegData(domainObject)
            };
        }
    }
}
