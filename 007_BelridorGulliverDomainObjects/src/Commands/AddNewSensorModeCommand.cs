/*
 * Adds a sensor mode with a value range to a sensor mode manager, as a command built on
 * AddNewChildCommand. The constructor passes the parent, child type and name to the base class and
 * keeps the low end, high end and system-mode flag itself. ExecuteDo passes all of these to the
 * manager and stores the new mode in the inherited child field.
 */
namespace Belridor.Gulliver.DomainObjects.Commands
{
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    class AddNewSensorModeCommand : AddNewChildCommand
    {
        /// <summary>
        /// The upper end of the mode's range. ExecuteDo passes it after lowEnd.
        /// </summary>
        double highEnd;

        double lowEnd;

        /// <summary>
        /// ExecuteDo passes this to the manager as the last argument.
        /// </summary>
        bool isSystemMode;
        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewSensorModeCommand"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="childObjectType">Type of the child object.</param>
        /// <param name="name">The name.</param>
        /// <param name="lowEnd">The low end.</param>
        /// <param name="highEnd">The high end.</param>
        /// <param name="isSystemMode">Whether the mode is a system mode.</param>
        internal AddNewSensorModeCommand(DomainObjectBase parent, ObjectType childObjectType, string name,double lowEnd, double highEnd, bool isSystemMode)
            : base(parent, childObjectType, name)
        {
            this.lowEnd = lowEnd;
            this.highEnd = highEnd;
            this.isSystemMode = isSystemMode;
        }

        protected override void ExecuteDo()
        {
            // The constructor accepts any DomainObjectBase, but the target is cast to
            // SensorModeManager here.
            child = ((SensorModeManager)this.Target).AddNewChildInternal(this.ChildObjectType, this.ChildName, lowEnd, highEnd,isSystemMode);
        }

        protected override string GetName()
        {
            return "AddNewSensorModeCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                return new object[] { this.Target, this.ChildObjectType, this.ChildName, this.lowEnd, this.highEnd, this.isSystemMode };
            }
        }

        public double HighEnd
        {
            get { return this.highEnd; }
        }

        public double LowEnd
        {
            get { return this.lowEnd; }
        }

        public bool IsSystemMode
        {
            get { return this.isSystemMode; }
        }
    }
}
