/*
 * Places a fixture-assignment symbol on a sheet for a fixture in an area, optionally within a
 * zone, and deletes it on undo. All inputs, including an optional existing
 * GraphicalFixtureAssignment, go unchanged to the sheet's
 * AddNewGraphicalFixtureAssignmentInternal. That call returns the child UndoDo deletes and
 * AddedGraphicalObject exposes.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class AddNewGraphicalFixtureAssignmentCommand : CommandBase
    {
        private Area parentArea;

        private Fixture fixture;

        private IShapeData shapeData;

        private GraphicalDomainObjectBase child;
        private Zone zone;

        /// <summary>
        /// Returns an empty string when no zone was given, otherwise the zone's name.
        /// </summary>
        internal string ChildName
        {
            get { 
                var name = string.Empty;
                if(zone != null){
                    name = zone.Name;
                }
                return name;
            }
        }

        internal Area ParentArea
        {
            get { return parentArea; }
        }

        internal Zone Zone
        {
            get { return zone; }
        }

        /// <summary>
        /// Set only by the constructor and may be null. It is the instance passed in, not the child
        /// ExecuteDo creates.
        /// </summary>
        internal GraphicalFixtureAssignment GraphicalFixtureAssignment { get; private set; }

        /// <summary>
        /// Null when no GraphicalFixtureAssignment was supplied, otherwise the domain object that
        /// instance is associated with.
        /// </summary>
        internal FixtureAssignment FixtureAssignment
        {
            get
            {
                if (GraphicalFixtureAssignment == null)
                {
                    return null;
                }

                return GraphicalFixtureAssignment.AssociatedDomainObject;
            }
        }

        internal Fixture Fixture
        {
            get { return fixture; }
        }

        internal GraphicalDomainObjectBase AddedGraphicalObject
        {
            get { return child; }
        }

        public AddNewGraphicalFixtureAssignmentCommand(
            GraphicalSheet parent,
            IShapeData shapeData,
            Area parentArea,
            Fixture fixture,
            GraphicalFixtureAssignment graphicalFixtureAssignment)
            : this(parent, shapeData, parentArea, fixture, null, graphicalFixtureAssignment)
        {
        }

        public AddNewGraphicalFixtureAssignmentCommand(
            GraphicalSheet parent,
            IShapeData shapeData,
            Area parentArea,
            Fixture fixture,
            Zone zone,
            GraphicalFixtureAssignment graphicalFixtureAssignment)
            : base(parent)
        {
            this.shapeData = shapeData;
            this.parentArea = parentArea;
            this.fixture = fixture;
            this.zone = zone;
            this.GraphicalFixtureAssignment = graphicalFixtureAssignment;
        }

        protected override void ExecuteDo()
        {
            GraphicalSheet target = (GraphicalSheet)Target;
            // zone is null when the five-argument constructor was used.
            child = target.AddNewGraphicalFixtureAssignmentInternal(parentArea, fixture, zone, shapeData, GraphicalFixtureAssignment);
        }

        protected override void UndoDo()
        {
            child.Delete();
        }

        protected override string GetName()
        {
            return "AddNewGraphicalFixtureAssignmentCommand";
        }

        /// <summary>
        /// Both zone and FixtureAssignment can be null in this array.
        /// </summary>
        public override object[] CommandParameters
            => new object[] { Target, fixture, zone, FixtureAssignment };
    }
}
