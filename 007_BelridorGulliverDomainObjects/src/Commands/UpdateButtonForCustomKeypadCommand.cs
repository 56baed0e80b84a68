/*
 * Changes a control-station device's custom keypad buttons from one button type to another.
 * Execution always removes the old buttons before adding the new ones. The previous type decides
 * how removal works and the selected type decides how adding works. Undo throws an exception
 * carrying a localized message.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class UpdateButtonForCustomKeypadCommand : CommandBase
    {
        /// <summary>
        /// Reader instance fetched once per command and used only to build the undo exception
        /// message.
        /// </summary>
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        public CustomKeypadButtonType PreviousSelectedCustomButtonType { get; set; }

        public CustomKeypadButtonType SelectedCustomButtonType { get; set; }

        /// <summary>
        /// Component numbers to add; used only when the selected type is not IR.
        /// </summary>
        public IEnumerable<int> NewButtonComponentNumbers { get; set; }

        /// <summary>
        /// Component numbers to remove; ignored when the previous type is IR.
        /// </summary>
        public IEnumerable<int> RemovingButtonComponentNumbers { get; set; }

        public UpdateButtonForCustomKeypadCommand(ControlStationDevice device, CustomKeypadButtonType selectedCustomButtonType, CustomKeypadButtonType previousSelectedCustomButtonType, IEnumerable<int> newButtonComponentNumbers, IEnumerable<int> removingButtonComponentNumbers)
            : base(device)
        {
            PreviousSelectedCustomButtonType = previousSelectedCustomButtonType;
            SelectedCustomButtonType = selectedCustomButtonType;
            NewButtonComponentNumbers = newButtonComponentNumbers;
            RemovingButtonComponentNumbers = removingButtonComponentNumbers;
        }

        protected override void ExecuteDo()
        {
            ControlStationDevice device = Target as ControlStationDevice;

            // An IR layout is cleared as a whole with DeleteIRButtons, whatever numbers were
            // supplied.
            if (PreviousSelectedCustomButtonType == CustomKeypadButtonType.IR)
            {
                device.DeleteIRButtons();
            }
            else
            {
                device.DeleteButtonsForCustomKeypad(RemovingButtonComponentNumbers);
            }

            // Adding mirrors removal: IR adds the IR set as a whole, and any other type adds the
            // listed component numbers.
            if (SelectedCustomButtonType == CustomKeypadButtonType.IR)
            {
                device.AddIRButtons();
            }
            else
            {
                device.AddButtonsForCustomKeypad(NewButtonComponentNumbers);
            }
        }

        protected override void UndoDo()
        {
            throw new System.Exception(stringManager.GetExceptionString(I18NStringKey.DoNotHaveUndoImplementationForCommand, nameof(AddNewSwitchLegAndAssignToZoneCommand), nameof(UndoDo)));
        }

        protected override string GetName()
        {
            return nameof(UpdateButtonForCustomKeypadCommand);
        }

        /// <summary>
        /// Only the target device is listed, not the button types or component numbers.
        /// </summary>
        public override object[] CommandParameters => new object[] { Target };
    }
}
