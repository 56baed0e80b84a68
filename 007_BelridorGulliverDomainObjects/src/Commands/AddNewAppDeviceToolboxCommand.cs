/*
 * Adds a toolbox entry for a design action to the application data, optionally at a list position
 * and under a name. Every constructor ends in the four-argument one, which stores index, name and
 * action, with -1 meaning no position and an empty string meaning no name. ExecuteDo then picks
 * the ApplicationData overload that matches those two values. Undo is refused with a localized
 * error.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class AddNewAppDeviceToolboxCommand : CommandBase
    {
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        /// <summary>
        /// Position in the toolbox list. -1 means none was given, and any other value, even another
        /// negative one, is passed on as a position.
        /// </summary>
        private int index;

        private DesignAction actionId;
        private String childName;

        #region Constructors

        internal AddNewAppDeviceToolboxCommand(DomainObjectBase parent, DesignAction actionId)
            : this(parent, -1, String.Empty, actionId)
        {
        }

        /// <summary>
        /// Allocates and initializes a new instance of AddNewAppDeviceToolboxCommand
        /// </summary>

        public AddNewAppDeviceToolboxCommand(DomainObjectBase parent, int index, DesignAction actionId)
            : this(parent, index, String.Empty, actionId)
        {
        }

        /// <summary>
        /// Allocates and initializes a new instance of AddNewAppDeviceToolboxCommand
        /// </summary>

        public AddNewAppDeviceToolboxCommand(DomainObjectBase parent, String childName, DesignAction actionId)
            : this(parent, -1, childName, actionId)
        {
        }

        /// <summary>
        /// Allocates and initializes a new instance of AddNewAppDeviceToolboxCommand
        /// </summary>

        public AddNewAppDeviceToolboxCommand(DomainObjectBase parent, int index, string childName, DesignAction actionId)
            : base(parent)
        {
            this.index = index;
            this.childName = childName;
            this.actionId = actionId;
        }

        #endregion

        #region Internal Methods

        protected override void ExecuteDo()
        {
            // Null and empty names count alike as no name. For example, index 3 with an empty name
            // calls the (index, actionId) overload, and index -1 with name "X" calls the
            // (childName, actionId) overload. All four combinations are covered.
            if (String.IsNullOrEmpty(childName) && index == -1)
                ((ApplicationData.ApplicationData)Target).AddNewChildInternalAppDeviceToolbox(actionId);
            else if (String.IsNullOrEmpty(childName) && index != -1)
                ((ApplicationData.ApplicationData)Target).AddNewChildInternalAppDeviceToolbox(index, actionId);
            else if (!String.IsNullOrEmpty(childName) && index == -1)
                ((ApplicationData.ApplicationData)Target).AddNewChildInternalAppDeviceToolbox(childName, actionId);
            else if (!String.IsNullOrEmpty(childName) && index != -1)
                ((ApplicationData.ApplicationData)Target).AddNewChildInternalAppDeviceToolbox(index, childName, actionId);
        }

        protected override void UndoDo()
        {
            // The message comes from the localized string table, filled in with the command name
            // and the method name.
            throw new Exception(stringManager.GetExceptionString(I18NStringKey.Management_CommandUndoDoError, new Object[] { "AddNewAppDeviceToolboxCommand", "UndoDo" }));
        }

        protected override string GetName()
        {
            return "AddNewAppDeviceToolboxCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                // Only the target is reported; index, name and action are not.
                return new object[] { Target };
            }
        }
        #endregion Methods
    }
}
