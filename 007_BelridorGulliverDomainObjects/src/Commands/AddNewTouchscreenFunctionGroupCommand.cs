/*
 * Adds a touchscreen function group, described by a TouchscreenFunctionGroupInfo, to a
 * device-level or an area-level touchscreen interface. The parent is typed only as
 * DomainObjectBase, so ExecuteDo checks the target's runtime type. As in the other add commands,
 * it then uses string.Empty for no name and -1 for no index to pick one of four overloads on that
 * type. The two interface types use differently named methods, so each type has its own set of
 * branches.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    class AddNewTouchscreenFunctionGroupCommand : CommandBase
    {
        private int index;
        private string childName;
        /// <summary>
        /// Describes the group to create and is passed unchanged as the last argument of every
        /// overload.
        /// </summary>
        private TouchscreenFunctionGroupInfo touchscreenFunctionGroupInfo;

        public AddNewTouchscreenFunctionGroupCommand(DomainObjectBase parent, TouchscreenFunctionGroupInfo touchscreenFunctionGroupInfo)
            : this(parent, touchscreenFunctionGroupInfo, -1, string.Empty)
        {
        }

        public AddNewTouchscreenFunctionGroupCommand(DomainObjectBase parent, TouchscreenFunctionGroupInfo touchscreenFunctionGroupInfo, int index)
            : this(parent, touchscreenFunctionGroupInfo, index, string.Empty)
        {
        }

        public AddNewTouchscreenFunctionGroupCommand(DomainObjectBase parent, TouchscreenFunctionGroupInfo touchscreenFunctionGroupInfo, string childName)
            : this(parent, touchscreenFunctionGroupInfo, -1, childName)
        {
        }

        IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        public AddNewTouchscreenFunctionGroupCommand(DomainObjectBase parent, TouchscreenFunctionGroupInfo touchscreenFunctionGroupInfo, int index, string childName)
            : base(parent)
        {
            this.index = index;
            this.childName = childName;
            this.touchscreenFunctionGroupInfo = touchscreenFunctionGroupInfo;
        }

        protected override void ExecuteDo()
        {
            // The type tests run in order, so a target that is a TouchscreenDeviceUserInterface
            // never reaches the area branch. A target of any other type matches neither test, and
            // ExecuteDo then changes nothing.
            if (Target is TouchscreenDeviceUserInterface)
            {
                // Example: (deviceUi, info) stores index -1 and an empty name, so only the info is
                // passed.
                if (string.IsNullOrEmpty(this.childName) && this.index == -1)
                   ((TouchscreenDeviceUserInterface)Target).AddNewChildInternalTouchscreenFunctionGroup(this.touchscreenFunctionGroupInfo);
                else if (string.IsNullOrEmpty(this.childName) && this.index != -1)
                    ((TouchscreenDeviceUserInterface)Target).AddNewChildInternalTouchscreenFunctionGroup(this.index,  this.touchscreenFunctionGroupInfo);
                else if (!string.IsNullOrEmpty(this.childName) && this.index == -1)
                    ((TouchscreenDeviceUserInterface)Target).AddNewChildInternalTouchscreenFunctionGroup(this.childName, this.touchscreenFunctionGroupInfo);
                else if (!string.IsNullOrEmpty(this.childName) && this.index != -1)
                    ((TouchscreenDeviceUserInterface)Target).AddNewChildInternalTouchscreenFunctionGroup(this.index, this.childName,  this.touchscreenFunctionGroupInfo);
            }
            else if (Target is TouchscreenAreaUserInterface)
            {
                // Same four-way choice as above, but on the area interface's
                // AddNewTouchscreenFunctionGroupInternal overloads. Example: (areaUi, info, 1,
                // "Scenes") takes the last branch and passes index, name and info.
                if (string.IsNullOrEmpty(this.childName) && this.index == -1)
                    ((TouchscreenAreaUserInterface)Target).AddNewTouchscreenFunctionGroupInternal(this.touchscreenFunctionGroupInfo);
                else if (string.IsNullOrEmpty(this.childName) && this.index != -1)
                    ((TouchscreenAreaUserInterface)Target).AddNewTouchscreenFunctionGroupInternal(this.index, this.touchscreenFunctionGroupInfo);
                else if (!string.IsNullOrEmpty(this.childName) && this.index == -1)
                    ((TouchscreenAreaUserInterface)Target).AddNewTouchscreenFunctionGroupInternal(this.childName, this.touchscreenFunctionGroupInfo);
                else if (!string.IsNullOrEmpty(this.childName) && this.index != -1)
                    ((TouchscreenAreaUserInterface)Target).AddNewTouchscreenFunctionGroupInternal(this.index, this.childName,  this.touchscreenFunctionGroupInfo);
            }
        }


        protected override void UndoDo()
        {
            throw new System.Exception(stringManager.GetExceptionString(I18NStringKey.DomainObject_NotYetImplement, "AddNewTouchscreenFunctionGroupCommand", "UndoDo"));
        }

        protected override string GetName()
        {
            return "AddNewTouchscreenFunctionGroupCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                // The name comes before the index here, the reverse of the four-argument
                // constructor.
                object[] param = new object[] { Target, childName, index, touchscreenFunctionGroupInfo };
                return param;
            }
        }
    }
}
