/*
 * Adds a button group described by ButtonGroupInfo to a device and removes it again on undo.
 * ExecuteDo keeps the created group so UndoDo deletes that same group.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class AddNewButtonGroupCommand : CommandBase
    {

        #region Members

        private ButtonGroup child;
        private ButtonGroupInfo buttonGroupInfo;

        #endregion //Members
        #region Constructors

        /// <summary>
        /// Allocates and initializes a new instance of AddNewButtonGroupCommand
        /// </summary>

        internal AddNewButtonGroupCommand(ProjectDomainObjectBase parent, ButtonGroupInfo buttonGroupInfo)
            : base(parent)
        {
            this.buttonGroupInfo = buttonGroupInfo;
        }

        #endregion

        #region Internal Methods

        protected override void ExecuteDo()
        {
            // The constructor accepts any ProjectDomainObjectBase, but here the target must be a
            // DomainDeviceBase or the cast throws InvalidCastException. The result is cast to
            // ButtonGroup and kept for undo.
            child = (ButtonGroup)((DomainDeviceBase)Target).AddNewButtonGroupInternal(buttonGroupInfo);
        }

        protected override void UndoDo()
        {
            child.Delete();
        }

        protected override string GetName()
        {
            return "AddNewButtonGroupCommand";
        }
        public override object[] CommandParameters
        {
            get
            {
                // Reports the target device and the button group info.
                return new object[] { Target, buttonGroupInfo };
            }
        }

        /// <summary>
        /// get the ButtonGroupInfo
        /// </summary>
        public ButtonGroupInfo ButtonGroupInfo
        {
            get
            {
                return this.buttonGroupInfo;
            }
        }

        #endregion //Methods
    }
}
