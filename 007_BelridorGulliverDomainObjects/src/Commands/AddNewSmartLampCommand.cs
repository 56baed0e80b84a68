/*
 * Creates a smart lamp in an area and puts the lamp's emitter into a zone. The zone is either one
 * the caller passes or a new zone that the command adds when it runs. The constructors set up one
 * of two creation paths: from an existing fixture, with an optional name and graphical sheet, or
 * from a fixture type, with an optional load type and processor. ExecuteDo casts the target to
 * Area, adds the lamp through the area's internal method, assigns its emitter to the zone, and
 * then asks the area to add a graphical lamp when one is required. Undo is not supported and
 * throws.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class AddNewSmartLampCommand : CommandBase
    {
        #region Member Variables

        /// <summary>
        /// Set only by the fixture-type constructors. ExecuteDo builds the lamp from this type
        /// whenever fixture is null.
        /// </summary>
        private readonly SmartLampFixtureType oblaniaFixtureType;
        /// <summary>
        /// When non-null, ExecuteDo takes the fixture-based path, and the fixture type, load type
        /// and processor are not read.
        /// </summary>
        private readonly Fixture fixture;
        /// <summary>
        /// Null means ExecuteDo first adds a fresh zone to the target area and assigns the emitter
        /// to that zone.
        /// </summary>
        private readonly Zone zone;
        private readonly string smartLampName;
        /// <summary>
        /// Only the four-argument fixture constructor sets this. Every other path hands null to
        /// AddGraphicalSmartLampIfRequired.
        /// </summary>
        private readonly GraphicalSheet graphicalSheet;
        private readonly LoadType loadType;
        private readonly Processor processor;

        #endregion

        #region Constructors

        /// <summary>
        /// The chained constructor passes a null zone, so a new zone is made at execute time. Load
        /// type and processor are stored after the chain returns, because that constructor has no
        /// parameters for them.
        /// </summary>
        internal AddNewSmartLampCommand(Area parentArea, SmartLampFixtureType oblaniaFixtureType, Processor processor, LoadType loadType = LoadType.Undefined) 
            : this(parentArea, string.Empty, oblaniaFixtureType, null)
        {
            this.loadType = loadType;
            this.processor = processor;
        }

        internal AddNewSmartLampCommand(Area parentArea, SmartLampFixtureType oblaniaFixtureType, Zone zone, Processor processor, LoadType loadType = LoadType.Undefined)
            : this(parentArea, string.Empty, oblaniaFixtureType, zone)
        {
            this.loadType = loadType;
            this.processor = processor;
        }

        /// <summary>
        /// Leaves loadType and processor at their defaults. Callers that need those values use the
        /// two overloads above.
        /// </summary>
        internal AddNewSmartLampCommand(Area parentArea, string name, SmartLampFixtureType oblaniaFixtureType, Zone zone) :
            base(parentArea)
        {
            smartLampName = name;
            this.oblaniaFixtureType = oblaniaFixtureType;
            this.zone = zone;
        }

        internal AddNewSmartLampCommand(Area parentArea, Fixture fixture) : this(parentArea, string.Empty, fixture)
        {
        }

        internal AddNewSmartLampCommand(Area parentArea, string smartLampName, Fixture fixture) : this(parentArea, smartLampName, fixture, null) { }

        internal AddNewSmartLampCommand(Area parentArea, string smartLampName, Fixture fixture, Zone zone) :
            base(parentArea)
        {
            this.smartLampName = smartLampName;
            this.fixture = fixture;
            this.zone = zone;
        }

        /// <summary>
        /// The name stays null here, so ExecuteDo takes the unnamed fixture overload.
        /// </summary>
        internal AddNewSmartLampCommand(Area parentArea, Fixture fixture, Zone zone, GraphicalSheet parentSheet) : base(parentArea)
        {
            this.fixture = fixture;
            this.zone = zone;
            graphicalSheet = parentSheet;
        }

        #endregion

        protected override void ExecuteDo()
        {
            var area = (Area)Target;

            // The zone is created only when the command runs, so constructing the command never
            // changes the area.
            var myZone = zone ?? area.AddNewZone(ObjectType.CrestronLighting, System.String.Empty);

            SmartLamp smartLamp = null;

            if (fixture != null)
            {
                // A null or empty name selects the overload without a name, which leaves naming to
                // the area.
                if (!string.IsNullOrEmpty(smartLampName))
                {
                    smartLamp = (SmartLamp)area.AddNewSmartLampBaseInternal(ObjectType.SmartLamp, smartLampName, fixture);
                }
                else
                {
                    smartLamp = (SmartLamp)area.AddNewSmartLampBaseInternal(ObjectType.SmartLamp, fixture);
                }
            }
            else
            {
                // The name is passed as given, even when empty, together with the type, load type
                // and processor.
                smartLamp = (SmartLamp)area.AddNewSmartLampBaseInternal(ObjectType.SmartLamp, smartLampName, oblaniaFixtureType, loadType, processor);
            }

            // The lamp's emitter, not the lamp object itself, is what the zone receives.
            myZone?.AssignZonable(smartLamp.Emitter);
            // Whether a graphical lamp is created is decided inside the area. When no sheet was
            // given, the area receives null.
            area.AddGraphicalSmartLampIfRequired(smartLamp, graphicalSheet);
        }

        protected override void UndoDo()
        {
            throw new BelridorException(I18NStringKey.CannotUndoCommand);
        }

        protected override string GetName()
        {
            return GetType().Name;
        }

        public override object[] CommandParameters
        {
            get { return new object[] { Target, fixture, smartLampName, oblaniaFixtureType, zone }; }
        }
    }
}
