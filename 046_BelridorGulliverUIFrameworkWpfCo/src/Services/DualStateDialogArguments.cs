/*
 * Collects the text, button labels and icon for a two-button message dialog. The five required
 * members must be set in the object initializer, and the optional ones below may stay null.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
    public class DualStateDialogArguments
    {
        /// <summary>
        /// Gets or sets the content which is shown in the dialog box.
        /// </summary>
        public required string Message { get; set; }

        /// <summary>
        /// Gets or sets the heading which is shown at the top of dialogbox.
        /// </summary>
        public required string Caption { get; set; }

        /// <summary>
        /// Gets or sets the text which should be shon in OK button.
        /// </summary>
        public required string Button1Text { get; set; }

        /// <summary>
        /// Gets or sets the text which should be shon in Cancel button.
        /// </summary>
        public required string Button2Text { get; set; }

        /// <summary>
        /// Gets or sets the display icon type.
        /// </summary>
        public required CustomDialogIcons Icon { get; set; }

        /// <summary>
        /// Gets or sets the text which should be shown for Don't show my recommendations again.
        /// </summary>
        public string ConfirmationText { get; set; }

        /// <summary>
        /// The remaining members are optional list, link and clickable-text extras, and each stays
        /// null unless the caller sets it.
        /// </summary>
        public string ListNote { get; set; }
        public IEnumerable<string> ListItems { get; set; }
        public MoreInformationDelegate ClickableTextDelegate { get; set; }
        public string LinkText { get; set; }
        public MoreInformationDelegate LinkDelegate { get; set; }
    }
}
