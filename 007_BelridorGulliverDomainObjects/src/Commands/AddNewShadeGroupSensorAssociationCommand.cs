/*
 * Associates a sensor with a shade group as an undoable command, optionally under a given name.
 * ExecuteDo creates the association on the target shade group and keeps it, and UndoDo deletes it.
 */
namespace Belridor.Gulliver.DomainObjects.Commands
{
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    class AddNewShadeGroupSensorAssociationCommand : CommandBase
    {
        /// <summary>
        /// ExecuteDo assigns this and UndoDo deletes it. It is null before the command runs.
        /// </summary>
        DomainObjectBase child;

        string childName;

        SensorBase sensorBase;

        internal string ChildName
        {
            get
            {
                return this.childName;
            }
        }

        internal SensorBase Sensor
        {
            get
            {
                return this.sensorBase;
            }
        }

        public AddNewShadeGroupSensorAssociationCommand(DomainObjectBase parent, string childName, SensorBase sensorBase)
            : base(parent)
        {
            this.childName = childName;
            this.sensorBase = sensorBase;
        }

        /// <summary>
        /// This constructor passes string.Empty, so it always reaches the overload without a name
        /// in ExecuteDo.
        /// </summary>
        public AddNewShadeGroupSensorAssociationCommand(DomainObjectBase parent, SensorBase sensorBase)
            : this(parent, string.Empty, sensorBase)
        {
        }

        protected override void ExecuteDo()
        {
            // A null or empty name takes the overload that has no name parameter. The target must
            // be a ShadeGroup for either cast to succeed.
            if (!string.IsNullOrEmpty(this.childName))
            {
                this.child = ((ShadeGroup)this.Target).AddNewShadeGroupSensorAssociationInternal(this.childName, this.sensorBase);
            }
            else
            {
                this.child = ((ShadeGroup)this.Target).AddNewShadeGroupSensorAssociationInternal(this.sensorBase);
            }
        }

        protected override void UndoDo()
        {
            this.child.Delete();
        }

        protected override string GetName()
        {
            return "AddNewShadeGroupSensorAssociationCommand";
        }
    }
}
