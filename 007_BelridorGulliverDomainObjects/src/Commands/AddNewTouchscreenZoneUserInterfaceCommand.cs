/*
 * Adds a touchscreen zone screen, linked to some project object, to a TouchscreenFunctionGroup.
 * The constructors forward -1 for no index and string.Empty for no name to the four-argument one.
 * ExecuteDo casts the target and calls one of four AddNewChildInternalTouchScreenZoneUserInterface
 * overloads chosen by those markers, always passing the associated object last. The created screen
 * is not kept.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    class AddNewTouchscreenZoneUserInterfaceCommand : CommandBase
    {
        private int index;
        private string childName;
        /// <summary>
        /// Typed as the general ProjectDomainObjectBase, so which objects may back a zone screen is
        /// left to the TouchscreenFunctionGroup overloads.
        /// </summary>
        private ProjectDomainObjectBase associatedObject;

        public AddNewTouchscreenZoneUserInterfaceCommand(TouchscreenFunctionGroup parent, ProjectDomainObjectBase associatedObject)
            : this(parent, -1, string.Empty, associatedObject)
        {
        }

        public AddNewTouchscreenZoneUserInterfaceCommand(TouchscreenFunctionGroup parent, int index, ProjectDomainObjectBase associatedObject)
            : this(parent, index, string.Empty, associatedObject)
        {
        }

        public AddNewTouchscreenZoneUserInterfaceCommand(TouchscreenFunctionGroup parent, string childName, ProjectDomainObjectBase associatedObject)
            : this(parent, -1, childName, associatedObject)
        {
        }

        IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        /// <summary>
        /// Every other constructor funnels here; a parent that is not a TouchscreenFunctionGroup
        /// cannot be passed, so the cast in ExecuteDo always holds.
        /// </summary>
        public AddNewTouchscreenZoneUserInterfaceCommand(TouchscreenFunctionGroup parent, int index, string childName, ProjectDomainObjectBase associatedObject)
            : base(parent)
        {
            this.index = index;
            this.childName = childName;
            this.associatedObject = associatedObject;
        }

        protected override void ExecuteDo()
        {
            // Null and empty names are treated alike. Example: (group, 2, zoneObj) gives index 2
            // and an empty name, so the second branch runs with position 2.
            if (string.IsNullOrEmpty(this.childName) && this.index == -1)
            {
                ((TouchscreenFunctionGroup)Target).AddNewChildInternalTouchScreenZoneUserInterface(this.associatedObject);
            }
            else if (string.IsNullOrEmpty(this.childName) && this.index != -1)
            {
                ((TouchscreenFunctionGroup)Target).AddNewChildInternalTouchScreenZoneUserInterface(this.index, this.associatedObject);
            }
            else if (!string.IsNullOrEmpty(this.childName) && this.index == -1)
            {
                ((TouchscreenFunctionGroup)Target).AddNewChildInternalTouchScreenZoneUserInterface(this.childName, this.associatedObject);
            }
            else if (!string.IsNullOrEmpty(this.childName) && this.index != -1)
            {
                ((TouchscreenFunctionGroup)Target).AddNewChildInternalTouchScreenZoneUserInterface(this.index, this.childName, this.associatedObject);
            }
        }

        protected override void UndoDo()
        {
            throw new System.Exception(stringManager.GetExceptionString(I18NStringKey.DomainObject_NotYetImplement, "AddNewTouchScreenAreaUserInterfaceCommand", "UndoDo"));
        }

        protected override string GetName()
        {
            return "AddNewTouchScreenZoneUserInterfaceCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                // Target is the function group; the associated object is reported last, as it is
                // in the constructors.
                object[] param = new object[] { Target, childName, index, associatedObject };
                return param;
            }
        }
    }
}
