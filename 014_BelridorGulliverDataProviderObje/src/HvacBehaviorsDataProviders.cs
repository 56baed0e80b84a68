/*
 * Maps design objects of the HVAC and Hyperion families to data records, with one provider class
 * per source object type. Every provider forwards its system ids to DataProviderBase, names the
 * single domain object type it reads through SourceDomainObjectType, and turns each object it is
 * given into a one-element list holding the matching data record. Two providers read preset
 * assignments and also override IsObjectToBeWritten. They keep only assignments whose processor
 * command type is HVACModeDrift or HyperionEnableState. All the other providers rely on the base
 * check alone, and none holds state of its own beyond what the base constructor receives.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Reads preset assignments but writes a record only for those whose processor command type is
    /// HVACModeDrift. HyperionEnableStateParameterDataProvider reads the same source type and keeps
    /// a different command type, so an assignment with one of these two command types goes to only
    /// one of the two providers.
    /// </summary>
    public class HvacModeDriftSingleParameterDataProvider : DataProviderBase
    {
        /// <summary>
        /// The system ids are handed unchanged to DataProviderBase, and this class keeps no field
        /// of its own for them.
        /// </summary>
        public HvacModeDriftSingleParameterDataProvider(IEnumerable<uint> systemIds) : base(systemIds) 
        { }

        /// <summary>
        /// Declares the domain object type this provider consumes, and the cast in
        /// IsObjectToBeWritten depends on the objects passed in being of this type.
        /// </summary>
        public override ObjectType SourceDomainObjectType => ObjectType.PresetAssignment;

        protected override bool IsObjectToBeWritten(IDomainObject domainObject)
        {
            // The base check runs first. Because && short-circuits, the cast and the command-type
            // lookup happen only when the base check returns true. An object that is not a
            // PresetAssignment would make the cast throw InvalidCastException rather than be
            // skipped.
            return base.IsObjectToBeWritten(domainObject)
                && ((DomainObjects.PresetAssignment)domainObject).GetProcessorAssignmentCommandType() == InfoObjects.ReferenceInfo.AssignmentCommandType.HVACModeDrift;
        }

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // Each accepted assignment yields exactly one record, built from the whole domain
            // object rather than from the typed PresetAssignment.
            return new List<IDataObject>
            {
                new HvacModeDriftSingleParameterData(domainObject)
            };
        }
    }

    /// <summary>
    /// Has no IsObjectToBeWritten override, so every HVACScheduleEvent object the base accepts
    /// becomes one HvacScheduleEventData record.
    /// </summary>
    public class HvacScheduleEventDataProvider : DataProviderBase
    {
        public HvacScheduleEventDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.HvacScheduleEvent;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new HvacScheduleEventData(domainObject)
            };
        }
    }

    public class HvacSwitchLegControllerDataProvider : DataProviderBase
    {
        public HvacSwitchLegControllerDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.HVACSwitchLegController;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new HvacSwitchLegControllerData(domainObject)
            };
        }
    }

    /// <summary>
    /// Zone-to-area associations come from their own object type, apart from HvacZoneDataProvider
    /// below, so zones and their area associations are written as separate record kinds.
    /// </summary>
    public class HvacZoneAreaAssociationDataProvider : DataProviderBase
    {
        public HvacZoneAreaAssociationDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.HvacZoneAreaAssociation;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new HvacZoneAreaAssociationData(domainObject)
            };
        }
    }

    public class HvacZoneControllerUiDataProvider : DataProviderBase
    {
        public HvacZoneControllerUiDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.HvacZoneControllerUi;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new HvacZoneControllerUiData(domainObject)
            };
        }
    }

    public class HvacZoneDataProvider : DataProviderBase
    {
        public HvacZoneDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.HVACZone;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new HvacZoneData(domainObject)
            };
        }
    }

    /// <summary>
    /// Hyperion area parameters, the Hyperion object itself, indirect brightness settings, shadow
    /// settings and window types each have their own provider and record class, and none of them
    /// filters beyond the base check.
    /// </summary>
    public class HyperionAreaParametersDataProvider : DataProviderBase
    {
        public HyperionAreaParametersDataProvider(IEnumerable<uint> systemIds) : base(systemIds) 
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.HyperionAreaParameters;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new HyperionAreaParametersData(domainObject)
            };
        }
    }

    public class HyperionDataProvider : DataProviderBase
    {
        public HyperionDataProvider(IEnumerable<uint> systemIds) : base(systemIds) 
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.Hyperion;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new HyperionData(domainObject)
            };
        }
    }

    /// <summary>
    /// Reads the same PresetAssignment source type as HvacModeDriftSingleParameterDataProvider, but
    /// keeps only assignments whose command type is HyperionEnableState.
    /// </summary>
    public class HyperionEnableStateParameterDataProvider : DataProviderBase
    {
        public HyperionEnableStateParameterDataProvider(IEnumerable<uint> systemIds) : base(systemIds) 
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.PresetAssignment;

        protected override bool IsObjectToBeWritten(IDomainObject domainObject)
        {
            // Follows the same order as the HVAC mode drift filter: the base check first, then the
            // cast and the comparison, which run only when the base check passes.
            return base.IsObjectToBeWritten(domainObject)
                && ((DomainObjects.PresetAssignment)domainObject).GetProcessorAssignmentCommandType() == InfoObjects.ReferenceInfo.AssignmentCommandType.HyperionEnableState;
        }

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new HyperionEnableStateParameterData(domainObject)
            };
        }
    }

    public class HyperionIndirectBrightnessSettingsDataProvider : DataProviderBase
    {
        public HyperionIndirectBrightnessSettingsDataProvider(IEnumerable<uint> systemIds) : base(systemIds) 
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.HyperionIndirectBrightnessSettings;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new HyperionIndirectBrightnessSettingsData(domainObject)
            };
        }
    }

    public class HyperionShadowSettingsDataProvider : DataProviderBase
    {
        public HyperionShadowSettingsDataProvider(IEnumerable<uint> systemIds) : base(systemIds) 
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.HyperionShadowSettings;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new HyperionShadowSettingsData(domainObject)
            };
        }
    }

    public class HyperionWindowTypeDataProvider : DataProviderBase
    {
        public HyperionWindowTypeDataProvider(IEnumerable<uint> systemIds) : base(systemIds) 
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.WindowType;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new HyperionWindowTypeData(domainObject)
            };
        }
    }

    /// <summary>
    /// The source type is the general SensorConnection and there is no extra filter, so every
    /// sensor connection the base accepts becomes an InfraredSensorConnectionData record.
    /// </summary>
    public class InfraredSensorConnectionDataProvider : DataProviderBase
    {
        public InfraredSensorConnectionDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.SensorConnection;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new InfraredSensorConnectionData(domainObject)
            };
        }
    }
}
