using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Limits this selector to processors that support key-card programming and selects the first
    /// input whenever the device changes.
    /// </summary>
    public class VingCardInputSelectorViewModel : ProgrammableButtonSelectorViewModel
    {
        public override bool IsDeviceTypeSupported(DomainObjectModelViewBase deviceModel)
        {
            ProcessorModelView processorModelView = deviceModel as ProcessorModelView;
            // The device must pass the base check and be a ProcessorModelView whose
            // IsVingCardProgrammingSupported flag is true.
            return base.IsDeviceTypeSupported(deviceModel) && processorModelView != null && processorModelView.IsVingCardProgrammingSupported;
        }

        protected override void OnSelectedDeviceChanged()
        {
            base.OnSelectedDeviceChanged();
            // When the button collection is empty, nothing is selected here and the item is left
            // as the base class set it.
            if (this.SelectedDevice != null && this.SelectedDevice.KeypadButtonModelViewCollection.Count > 0)
            {
                // Select the first item in the list
                this.SelectedProgrammableItem = this.SelectedDevice.KeypadButtonModelViewCollection[0];
            }
        }
    }
}
