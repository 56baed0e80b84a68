/*
 * Adds an emitter to an Area and attaches it to a chroma zone, optionally adding a graphical item
 * and an assigned fixture. ExecuteDo reuses the given zone or creates a new chroma zone. It then
 * adds the emitter, named only when a non-blank name was given, and assigns it to the zone. After
 * that it works on the emitter's first fixture assignment. Once the command has run, the created
 * emitter is available through the Emitter property. Undo is not supported.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class AddNewEmitterCommand : CommandBase
    {
        private readonly string childName;
        private readonly Fixture fixture;
        private readonly ChromaZone zone;
        private Emitter emitter;
        /// <summary>
        /// Every constructor that does not take it passes true. When true, the first fixture
        /// assignment gets a graphical item on the area if the area needs one.
        /// </summary>
        private bool addGO;


        public AddNewEmitterCommand(Area parent)
            : this(parent, string.Empty)
        {
        }

        public AddNewEmitterCommand(Area parent, string childName)
            : this(parent, childName, (Fixture)null, (ChromaZone)null, true)
        {
        }

        public AddNewEmitterCommand(Area parent, string childName, ChromaZone zone)
            : this(parent, childName, (Fixture)null, zone, true)
        {
        }

        public AddNewEmitterCommand(Area parent, Fixture fixture)
            : this(parent, string.Empty, fixture, (ChromaZone)null, true)
        {
        }

        public AddNewEmitterCommand(Area parent, string childName, Fixture fixture, ChromaZone zone, bool addGO = true)
            : base(parent)
        {
            this.childName = childName;
            this.fixture = fixture;
            this.zone = zone;
            this.addGO = addGO;
        }

        protected override void ExecuteDo()
        {
            Area area = (Area)Target;
            // A new zone with an empty name is made only when no zone was passed, so every run
            // without a zone also creates a zone.
            Zone zone = this.zone != null ? (Zone)this.zone : (Zone)area.AddNewZone(ObjectType.ChromaZone, string.Empty);
            // A whitespace-only name counts as no name here, unlike the IsNullOrEmpty tests in the
            // other commands.
            emitter = string.IsNullOrWhiteSpace(this.childName) ? (Emitter)area.AddNewChildInternal(ObjectType.Emitter) : (Emitter)area.AddNewChildInternal(ObjectType.Emitter, this.childName);
            zone.AssignZonable((IZonable)emitter);
            // Only the first fixture assignment is used by the steps below.
            FixtureAssignment fixtureAssignment = emitter.GetFixtureAssignments()[0];
            if (addGO)
            {
                area.AddGraphicalItemIfRequired(fixtureAssignment);
            }
            if (fixture != null)
            {
                // The fixture is set through the generic property setter under the name
                // "AssignedFixture", after the graphical item has been handled.
                fixtureAssignment.SetProperty("AssignedFixture", (object)this.fixture);
            }
        }

        protected override string GetName()
        {
            return "AddNewEmitterCommand";
        }

        protected override void UndoDo()
        {
            throw new NotSupportedException();
        }

        public override object[] CommandParameters
        {
            get
            {
                return new object[]
                {
                    Target,
                    fixture,
                    zone
                };
            }
        }
        /// <summary>
        /// Stays null until ExecuteDo has run.
        /// </summary>
        internal Emitter Emitter
        {
            get
            {
                return emitter;
            }
        }
    }
}
