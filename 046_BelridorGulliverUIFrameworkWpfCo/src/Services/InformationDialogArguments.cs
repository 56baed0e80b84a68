namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
    /// <summary>
    /// Container class for data used to initialize an Information Dialog
    /// </summary>
    public class InformationDialogArguments
    {
        /// <summary>
        /// Information Dialog messagebox message
        /// </summary>
        public required string Message { get; set; }

        /// <summary>
        /// Information Dialog messagebox caption
        /// </summary>
        public required string Caption { get; set; }

        /// <summary>
        /// Hides close button of the Dialog, 
        /// effectively making Information Dialog a modal dialog
        /// </summary>
        public required bool HideCloseButton { get; set; }

        /// <summary>
        /// If true, the dialog will stay on top of the application
        /// </summary>
        public bool Topmost { get; set; }

        /// <summary>
        /// The help/documentation hyperlink display text at the bottom of the dialog
        /// </summary>
        public string? LinkText { get; set; }

        /// <summary>
        /// The function to come when the help link is clicked. Typically a launch of a help/documentation file/link
        /// </summary>
        public MoreInformationDelegate? LinkDelegate { get; set; }

        /// <summary>
        /// CustomDialogButtons used on Information Dialog. CustomDialogButtons.OK is used by default
        /// </summary>
        public CustomDialogButtons CustomDialogButtons => CustomDialogButtons.OK;

        /// <summary>
        /// CustomDialogIcons displayed on Information Dialog. CustomDialogIcons.Information is used by default
        /// </summary>
        public CustomDialogIcons CustomDialogIcons => CustomDialogIcons.Information;

        /// <summary>
        /// CustomDialogProminentButton used on Information Dialog. CustomDialogProminentButton.None is used by default
        /// </summary>
        public CustomDialogProminentButton CustomDialogProminentButton => CustomDialogProminentButton.None;
    }
}
