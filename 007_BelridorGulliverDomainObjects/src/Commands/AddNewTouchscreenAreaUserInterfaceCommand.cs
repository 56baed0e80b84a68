/*
 * Adds a touchscreen screen for an Area to a TouchscreenDeviceUserInterface. Three constructors
 * fill in -1 for no index or string.Empty for no name and call the four-argument one, which stores
 * the values. ExecuteDo casts the target and calls one of four
 * AddNewChildInternalTouchScreenAreaUserInterface overloads chosen by those markers. The
 * associated area is always passed last, and the new screen is not kept.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    class AddNewTouchscreenAreaUserInterfaceCommand : CommandBase
    {
        /// <summary>
        /// -1 means no position; other values are not checked here and are passed on as given.
        /// </summary>
        private int index;
        private string childName;
        private Area associatedArea;

        public AddNewTouchscreenAreaUserInterfaceCommand(TouchscreenDeviceUserInterface parent, Area associatedArea)
            : this(parent, associatedArea, -1, string.Empty)
        {
        }

        public AddNewTouchscreenAreaUserInterfaceCommand(TouchscreenDeviceUserInterface parent, Area associatedArea, int index)
            : this(parent, associatedArea, index, string.Empty)
        {
        }

        public AddNewTouchscreenAreaUserInterfaceCommand(TouchscreenDeviceUserInterface parent, Area associatedArea, string childName)
            : this(parent, associatedArea, -1, childName)
        {
        }

        IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        public AddNewTouchscreenAreaUserInterfaceCommand(TouchscreenDeviceUserInterface parent, Area associatedArea, int index, string childName)
            : base(parent)
        {
            this.index = index;
            this.childName = childName;
            this.associatedArea = associatedArea;
        }

        protected override void ExecuteDo()
        {
            // A null name is treated like an empty one, so the four tests cover every case and
            // exactly one call runs. Example: (ui, area, 0, null) takes the second branch with
            // index 0.
            if (string.IsNullOrEmpty(this.childName) && this.index == -1)
            {
                ((TouchscreenDeviceUserInterface)Target).AddNewChildInternalTouchScreenAreaUserInterface(this.associatedArea);
            }
            else if (string.IsNullOrEmpty(this.childName) && this.index != -1)
            {
                ((TouchscreenDeviceUserInterface)Target).AddNewChildInternalTouchScreenAreaUserInterface(this.index, this.associatedArea);
            }
            else if (!string.IsNullOrEmpty(this.childName) && this.index == -1)
            {
                ((TouchscreenDeviceUserInterface)Target).AddNewChildInternalTouchScreenAreaUserInterface(this.childName, this.associatedArea);
            }
            else if (!string.IsNullOrEmpty(this.childName) && this.index != -1)
            {
                ((TouchscreenDeviceUserInterface)Target).AddNewChildInternalTouchScreenAreaUserInterface(this.index, this.childName, this.associatedArea);
            }
        }

        protected override void UndoDo()
        {
            throw new System.Exception(stringManager.GetExceptionString(I18NStringKey.DomainObject_NotYetImplement, "AddNewTouchScreenAreaUserInterfaceCommand", "UndoDo"));
        }

        protected override string GetName()
        {
            return "AddNewTouchScreenAreaUserInterfaceCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                // The order here is name, index, area, which differs from the four-argument
                // constructor's order of area, index, name.
                object[] param = new object[] { Target, childName, index, associatedArea };
                return param;
            }
        }
    }
}
