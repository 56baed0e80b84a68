/*
 * Links a sensor to a Link as an undoable command. ExecuteDo adds a sensor link association
 * through the link's ChildSensorLinkAssociations collection and keeps it, and UndoDo deletes it.
 */
namespace Belridor.Gulliver.DomainObjects.Commands
{
    using Belridor.Gulliver.Infrastructure.CommandFramework;

    class AddNewSensorLinkAssociationCommand : CommandBase
    {
        SensorLinkAssociation child;

        Sensor sensor;

        public AddNewSensorLinkAssociationCommand(Link parent, Sensor sensor)
            : base(parent)
        {
            this.sensor = sensor;
        }

        protected override void ExecuteDo()
        {
            Link parentLink = (Link)this.Target;
            // AddNew returns the new association, and UndoDo later deletes that same object.
            this.child = parentLink.ChildSensorLinkAssociations.AddNew(this.sensor);
        }

        protected override void UndoDo()
        {
            this.child.Delete();
        }

        protected override string GetName()
        {
            // Uses the runtime type name, so a subclass would report its own name.
            return this.GetType().Name;
        }

        public override object[] CommandParameters
        {
            get
            {
                return new object[] { this.Target, this.sensor };
            }
        }
    }
}
