namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// A page of a WizardControl (a UIElement); AddPage and RemovePage set its wizard.
    /// </summary>
    public interface IWizardPageControl
    {
        WizardControl ParentWizard { get; set; }
    }
}
