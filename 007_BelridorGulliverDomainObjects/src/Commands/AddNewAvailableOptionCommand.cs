/*
 * Adds an optional part, described by model info, to either a device or an enclosure. The
 * constructors all end in the four-argument one, which stores index, name and model info, with -1
 * meaning no position and an empty string meaning no name. ExecuteDo checks the target's runtime
 * type and calls that type's own overload for the given name and index. Undo is refused with a
 * localized error.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class AddNewAvailableOptionCommand : CommandBase
    {

        #region Members

        /// <summary>
        /// Model info of the option to add; it is passed unchanged to every overload.
        /// </summary>
        ModelInfo availableOptionalInfo;
        IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        /// <summary>
        /// -1 means no position. Any other value is passed as a position.
        /// </summary>
        int index;
        string childName;

        #endregion //Members
        #region Constructors

        /// <summary>
        /// Allocates and initializes a new instance of AddNewAvailableOptionCommand
        /// </summary>

        public AddNewAvailableOptionCommand(ProjectDomainObjectBase parent, ModelInfo availableOptionalModelInfo)
            : this(parent, -1, String.Empty, availableOptionalModelInfo)
        {
        }

        /// <summary>
        /// Allocates and initializes a new instance of AddNewAvailableOptionCommand
        /// </summary>

        public AddNewAvailableOptionCommand(ProjectDomainObjectBase parent, int index, ModelInfo availableOptionalModelInfo)
            : this(parent, index, String.Empty, availableOptionalModelInfo)
        {
        }

        /// <summary>
        /// Allocates and initializes a new instance of AddNewAvailableOptionCommand
        /// </summary>

        public AddNewAvailableOptionCommand(ProjectDomainObjectBase parent, String childName, ModelInfo availableOptionalModelInfo)
            : this(parent, -1, childName, availableOptionalModelInfo)
        {
        }

        /// <summary>
        /// Allocates and initializes a new instance of AddNewAvailableOptionCommand
        /// </summary>

        public AddNewAvailableOptionCommand(ProjectDomainObjectBase parent, int index, string childName, ModelInfo availableOptionalModelInfo)
            : base(parent)
        {
            this.index = index;
            this.childName = childName;
            this.availableOptionalInfo = availableOptionalModelInfo;

        }

        #endregion

        #region Internal Methods

        protected override void ExecuteDo()
        {
            // DomainDeviceBase is tested before Enclosure, so a target that is both takes the
            // device path. A target that is neither adds nothing and raises no error.
            if (Target is DomainDeviceBase)//device object
            {
                // The name is checked first, then the index. For example, an empty name with index
                // 2 calls AddNewChildInternalAvailableOption(2, info), and name "A" with index -1
                // calls the (name, info) overload.
                if (String.IsNullOrEmpty(childName))
                {
                    if (index == -1)
                        ((DomainDeviceBase)Target).AddNewChildInternalAvailableOption(availableOptionalInfo);
                    else
                        ((DomainDeviceBase)Target).AddNewChildInternalAvailableOption(index, availableOptionalInfo);
                }
                else
                {
                    if (index == -1)
                        ((DomainDeviceBase)Target).AddNewChildInternalAvailableOption(childName, availableOptionalInfo);
                    else
                        ((DomainDeviceBase)Target).AddNewChildInternalAvailableOption(index, childName, availableOptionalInfo);
                }
            }
            else if (Target is Enclosure) //enclosure object
            {
                // Same four-way choice as for devices, made against the Enclosure overloads.
                if (String.IsNullOrEmpty(childName))
                {
                    if (index == -1)
                        ((Enclosure)Target).AddNewChildInternalAvailableOption(availableOptionalInfo);
                    else
                        ((Enclosure)Target).AddNewChildInternalAvailableOption(index, availableOptionalInfo);
                }
                else
                {
                    if (index == -1)
                        ((Enclosure)Target).AddNewChildInternalAvailableOption(childName, availableOptionalInfo);
                    else
                        ((Enclosure)Target).AddNewChildInternalAvailableOption(index, childName, availableOptionalInfo);
                }
            }

        }

        protected override void UndoDo()
        {
            // The message comes from the localized string table, filled in with the command name
            // and the method name.
            throw new Exception(stringManager.GetExceptionString(I18NStringKey.Management_CommandUndoDoError, new Object[] { "AddNewAvailableOptionCommand", "UndoDo" }));
        }

        protected override string GetName()
        {
            return "AddNewAvailableOptionCommand";
        }

        /// <summary>
        /// Returns the parameters for this command object.
        /// </summary>
        /// <returns>The parameters</returns>
        public override object[] CommandParameters
        {
            get
            {
                // The order is target, name, index, model info. Name comes before index here, the
                // reverse of the overload calls.
                return new object[] { Target, childName, index, availableOptionalInfo };
            }
        }

        #endregion //Methods
    }
}
