/*
 * Declares the enums, the link callback delegate and the argument object that set up a custom
 * dialog. The arguments cover its message, caption, buttons, icon, prominent button,
 * remember-choice option and help link. Enum fields left unset in CustomDialogArguments take each
 * enum's zero value.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Helper;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.SystemDiagnosticLog;
using Belridor.Gulliver.Infrastructure.Utility;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.UIFramework.WpfCore.ViewModels.Services;

namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
    /// <summary>
    /// None is 0, so an unset result reads as None.
    /// </summary>
    public enum CustomDialogResult
    {
        None = 0,
        Yes,
        No,
        Cancel,
        OK
    }

    /// <summary>
    /// None is 0, so arguments with no prominent button set ask for none.
    /// </summary>
    public enum CustomDialogProminentButton
    {
        None = 0,
        Yes,
        No,
        Cancel,
        OK
    }

    public enum CustomDialogButtons
    {
        /// <summary>
        /// Zero value: a CustomDialogArguments whose CustomDialogButtons is never set gets
        /// YesNoCancel, not OK.
        /// </summary>
        YesNoCancel=0,
        YesNo,
        OK,
        OKCancel,
    }

     public enum CustomDialogIcons
    {
        /// <summary>
        /// Zero value, so an icon left unset in CustomDialogArguments means no icon.
        /// </summary>
        None=0,
        Question,
        Information,
        Warning,
    }

    /// <summary>
    /// Takes the link target as a string; both argument classes hold one in LinkDelegate to run
    /// when the help link is clicked.
    /// </summary>
    public delegate void MoreInformationDelegate(string url);

    /// <summary>
    /// Container class for data used to initialize a Custom Dialog
    /// </summary>
    public class CustomDialogArguments
    {
        /// <summary>
        /// Custom Dialog window messagebox message
        /// </summary>
        public required string Message { get; set; }

        /// <summary>
        /// Custom Dialog window messagebox caption
        /// </summary>
        public required string Caption { get; set; }

        /// <summary>
        /// Sets Response for Remembering choice with its Label, dizabled if not set
        /// </summary>
        public bool ShowRememberChoice { get; set; }

        /// <summary>
        /// Sets Response options, Update of ShowRememberChoice is triggered by this function
        /// </summary>
        public required bool[] ResponseOptions { get; set; }

        /// <summary>
        /// Sets Custom Dialog window CustomDialogButtons
        /// </summary>
        public CustomDialogButtons CustomDialogButtons { get; set; }

        /// <summary>
        /// Sets CustomDialogIcons for Custom Dialog window
        /// </summary>
        public CustomDialogIcons CustomDialogIcons { get; set; }

        /// <summary>
        /// Sets CustomDialogProminentButton for Custom Dialog window
        /// </summary>
        public CustomDialogProminentButton CustomDialogProminentButton { get; set; }

        /// <summary>
        /// If true, the dialog will stay on top of the application
        /// </summary>
        public bool Topmost { get; set; }

        /// <summary>
        /// The help/documentation hyperlink text at the bottom of the dialog
        /// </summary>
        public string? LinkText { get; set; }

        /// <summary>
        /// The function to come when the help link is clicked. Typically a launch of a help/documentation file/link
        /// </summary>
        public MoreInformationDelegate? LinkDelegate { get; set; }

    }
}
