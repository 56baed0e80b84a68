/*
 * Wraps the addition of a device toolbox to a Project as a command. The constructors record an
 * optional position, an optional name and a design action. ExecuteDo picks the matching Project
 * overload from which of the position and name were given. An index of -1 and a null or empty name
 * both mean "not given", so the four combinations map to four separate calls. Undo always throws,
 * so this command can be run but never reversed.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    class AddNewDeviceToolboxCommand : CommandBase
    {
        /// <summary>
        /// Insertion position, or -1 to let the Project choose. Only the constructor sets it.
        /// </summary>
        int index;
        private DesignAction actionId;
        /// <summary>
        /// Either null or empty counts as no name. The shorter constructors pass string.Empty.
        /// </summary>
        private string childName;

        internal AddNewDeviceToolboxCommand(DomainObjectBase parent, DesignAction actionId)
            : this(parent, -1, string.Empty, actionId)
        {
        }

        public AddNewDeviceToolboxCommand(DomainObjectBase parent, int index, DesignAction actionId) :
            this(parent, index, string.Empty, actionId)
        {
        }

        public AddNewDeviceToolboxCommand(DomainObjectBase parent, string childName, DesignAction actionId) :
            this(parent, -1, childName, actionId)
        {
        }

        private Belridor.Gulliver.Infrastructure.I18N.IBelridorI18NReaderInstance stringManager = Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance();

        public AddNewDeviceToolboxCommand(DomainObjectBase parent, int index, string childName, DesignAction actionId)
            : base(parent)
        {
            this.index = index;
            this.childName = childName;
            this.actionId = actionId;
        }

        protected override void ExecuteDo()
        {
            // Example: index 2 with childName "" takes the second branch and calls the index-only
            // overload. The four tests cover every combination, so exactly one overload is called.
            if (string.IsNullOrEmpty(childName) && index == -1)
            {
                ((Project)Target).AddNewChildInternalDeviceToolbox(actionId);
                return;
            }
            else if (string.IsNullOrEmpty(childName) && index != -1)
            {
                ((Project)Target).AddNewChildInternalDeviceToolbox(index, actionId);
                return;
            }
            else if (!string.IsNullOrEmpty(childName) && index == -1)
            {
                ((Project)Target).AddNewChildInternalDeviceToolbox(childName, actionId);
                return;
            }
            else if (!string.IsNullOrEmpty(childName) && index != -1)
            {
                ((Project)Target).AddNewChildInternalDeviceToolbox(index, childName, actionId);
                return;
            }
        }

        protected override void UndoDo()
        {
            // Undo is not supported. The thrown message comes from the localised invalid-operation
            // text, with the command and method names as its arguments.
            throw new Exception(stringManager.GetExceptionString(LDExceptionStringKeys.InvalidOperation, new object[] { "AddNewDeviceToolboxCommand", "UndoDo" }));
        }

        protected override string GetName()
        {
            return "AddNewDeviceToolboxCommand";
        }

        /// <summary>
        /// Only the target is reported, not the index, name or design action.
        /// </summary>
        public override object[] CommandParameters
        {
            get
            {
                return new object[]
                {
                    Target
                };
            }
        }
    }
}
