/*
 * Declares the stored state of a light fixture, a partial class that is both a project domain
 * object and a configurable product. A fixture belongs to at most one fixture group through a
 * lazily loaded reference that keeps only the group's uint ID and object type until the group is
 * needed. Fixture assignments and smart lamps are held in association lists typed with Fixture as
 * the owner side. Product configuration sits in a single-child holder, and runtime state and
 * floor-plan counts are kept in their own objects alongside the catalog data.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.Infrastructure.Utilities;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using System;
    using System.Collections.Generic;

    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.InfoObjects;
    using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
    using Belridor.Gulliver.DomainObjects.FloorPlan;


    /// <summary>
    /// Represents a Fixture domain object that encapsulates all Fixture operations as members
    /// </summary>
    [BelridorLogging]
    public partial class Fixture : ProjectDomainObjectBase, IAssociationObject<Fixture, FixtureGroup>, IConfigurableProduct
    {
        #region Constants

        /// <summary>
        /// Upper bound, in characters, for a fixture name.
        /// </summary>
        public const int MaxLengthForName = 15;

        /// <summary>
        /// The default heat setpoint.
        /// </summary>
        public const byte DefaultHeatSetpoint = 60;

        /// <summary>
        /// The default cool setpoint.
        /// </summary>
        public const byte DefaultCoolSetpoint = 80;

        /// <summary>
        /// The default single setpoint.
        /// </summary>
        public const byte DefaultSingleSetpoint = 80;

        /// <summary>
        /// Default signed offset; sbyte allows values from -128 to 127, and the default of 0 means
        /// no offset.
        /// </summary>
        public const sbyte DefaultPositiveDeltaValue = 0;

        /// <summary>
        /// Default for the negative-direction offset, also 0 and also an sbyte.
        /// </summary>
        public const sbyte DefaultNegativeDeltaValue = 0;

        #endregion

        #region Static Members

        /// <summary>
        /// Static and shared by every Fixture instance, with no initializer, so it stays null until
        /// something assigns it; it maps one property name string to another.
        /// </summary>
        static Dictionary<string, string> renamedPropertiesForImportExport;

        #endregion

        #region Properties

        /// <summary>
        /// Typed as the base class, so it can hold whichever derived load-type properties object
        /// applies.
        /// </summary>
        private LoadTypePropertiesBase currentLoadTypeProperties;

        /// <summary>
        /// The load type for this Fixture.
        /// </summary>
        protected LoadType loadType;

        /// <summary>
        /// The current Voltage mode the controller is in.
        /// </summary>
        protected VoltageTypes voltage;

        /// <summary>
        /// The fixture wattage.
        /// </summary>
        private uint fixtureWattage;

        /// <summary>
        /// The current Price.
        /// </summary>
        private decimal priceValue;

        /// <summary>
        /// The fixture info.
        /// </summary>
        protected FixtureInfo fixtureInfo;

        /// <summary>
        /// The Switchleg Object.
        /// </summary>
        private PhaseControl phaseControl;

        /// <summary>
        /// The Lazy Fixture Group.
        /// This holds the reference for the FixtureGroup ID and allows the Fixture Group to be loaded when required.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, FixtureGroup> associatedFixtureGroup;

        /// <summary>
        /// The fixture assignments.
        /// </summary>
        private AssociationList<FixtureAssignment, Fixture> associatedFixtureAssignments;

        /// <summary>
        /// Collection of SmartLamp Drivers (and other objects) that are actually associated with this fixture (versus
        /// Fixture Info which merely states what they might be associated with)
        /// </summary>
        private AssociationList<SmartLampBase, Fixture> associatedSmartLamps;

        /// <summary>
        /// Set to null explicitly, so code reading it must handle the case where no floor-plan
        /// count has been attached.
        /// </summary>
        private Belridor.Gulliver.DomainObjects.FloorPlan.FixtureContextualCount fixtureAssignmentsCountOnFloors = null;

        /// <summary>
        /// Runtime counterpart of this fixture, kept apart from the design-time fields above.
        /// </summary>
        private RuntimeDomainObjects.FixtureRuntimeDomainObject runtimeFixture;

        /// <summary>
        /// Model info of the controller associated with the fixture; it may differ from the
        /// fixture's own catalog model.
        /// </summary>
        private ModelInfo fixtureControllerModelInfo;

        /// <summary>
        /// Protected so derived classes can fill it; lookups by ModelInfo key depend on that type's
        /// equality, and each entry maps a model to a string.
        /// </summary>
        protected Dictionary<ModelInfo, string> availableIntegratedControls;
        #endregion

        /// <summary>
        /// Holds the product configuration information 
        /// </summary>
        private ProductConfigurationInformationSingleChild<Fixture> configurationInformationSingleChild;
        /// <summary>
        /// Static list shared across all instances and null until assigned, like the
        /// renamed-property map.
        /// </summary>
        private static List<string> propertyNames;
    }
}
