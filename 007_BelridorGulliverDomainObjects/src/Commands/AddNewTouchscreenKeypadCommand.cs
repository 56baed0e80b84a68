/*
 * Adds a touchscreen keypad, described by a TouchscreenKeypadInfo, to a TouchscreenFunctionGroup.
 * The three internal constructors take a TouchscreenFunctionGroup and forward string.Empty for no
 * name or -1 for no index to the public four-argument one. ExecuteDo uses those markers to pick
 * one of four AddNewTouchscreenKeypadUserInterfaceInternal overloads. ModelInfo and Index expose
 * the stored inputs.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    class AddNewTouchscreenKeypadCommand : CommandBase
    {
        private string childName;
        private int index;
        private TouchscreenKeypadInfo touchscreenKeypadInfo;

        internal AddNewTouchscreenKeypadCommand(TouchscreenFunctionGroup parent, TouchscreenKeypadInfo touchscreenKeypadInfo)
            : this(parent, string.Empty, -1, touchscreenKeypadInfo)
        {
        }

        internal AddNewTouchscreenKeypadCommand(TouchscreenFunctionGroup parent, string childName, TouchscreenKeypadInfo touchscreenKeypadInfo)
            : this(parent, childName, -1, touchscreenKeypadInfo)
        {
        }

        internal AddNewTouchscreenKeypadCommand(TouchscreenFunctionGroup parent, int index, TouchscreenKeypadInfo touchscreenKeypadInfo)
            : this(parent, string.Empty, index, touchscreenKeypadInfo)
        {
        }

        IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        /// <summary>
        /// Accepts any ProjectDomainObjectBase, but ExecuteDo casts the target to
        /// TouchscreenFunctionGroup, so a parent of any other type fails there with
        /// InvalidCastException.
        /// </summary>
        public AddNewTouchscreenKeypadCommand(ProjectDomainObjectBase parent, string childName, int index, TouchscreenKeypadInfo touchscreenKeypadInfo)
            : base(parent)
        {
            this.childName = childName;
            this.index = index;
            this.touchscreenKeypadInfo = touchscreenKeypadInfo;
        }

        /// <summary>
        /// Get the ModelInfo.
        /// </summary>
        public TouchscreenKeypadInfo ModelInfo
        {
            get { return this.touchscreenKeypadInfo; }
        }

        /// <summary>
        /// Returns -1 when the keypad was added without a position.
        /// </summary>
        internal int Index
        {
            get { return index; }
        }

        protected override void ExecuteDo()
        {
            // Example: (group, "Entry", info) gives the name "Entry" and index -1, so the third
            // branch runs and passes only the name and the info.
            if (string.IsNullOrEmpty(this.childName) && this.index == -1)
            {
                ((TouchscreenFunctionGroup)Target).AddNewTouchscreenKeypadUserInterfaceInternal(this.touchscreenKeypadInfo);
            }
            else if (string.IsNullOrEmpty(this.childName) && this.index != -1)
            {
                ((TouchscreenFunctionGroup)Target).AddNewTouchscreenKeypadUserInterfaceInternal(this.index, this.touchscreenKeypadInfo);
            }
            else if (!string.IsNullOrEmpty(this.childName) && this.index == -1)
            {
                ((TouchscreenFunctionGroup)Target).AddNewTouchscreenKeypadUserInterfaceInternal(this.childName, this.touchscreenKeypadInfo);
            }
            else if (!string.IsNullOrEmpty(this.childName) && this.index != -1)
            {
                ((TouchscreenFunctionGroup)Target).AddNewTouchscreenKeypadUserInterfaceInternal(this.index, this.childName, this.touchscreenKeypadInfo);
            }
        }

        protected override void UndoDo()
        {
            throw new System.Exception(stringManager.GetExceptionString(I18NStringKey.DomainObject_NotYetImplement, "AddNewTouchscreenKeypadCommand", "UndoDo"));
        }

        protected override string GetName()
        {
            return "AddNewTouchscreenKeypadCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                // Values follow the public constructor's order: target, name, index, info.
                object[] param = new object[] { Target, childName, index, touchscreenKeypadInfo };
                return param;
            }
        }
    }
}
