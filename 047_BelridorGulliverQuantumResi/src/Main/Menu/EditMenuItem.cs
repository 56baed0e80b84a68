/*
 * Declares the Edit menu and its Cut, Copy, Paste and paste-special entries as static MenuItem
 * instances. Each entry is bound to a command on the single EditMenuHandler instance and given a
 * localized name through I18NName. The entries name Edit as their parent, and GetDeclaredValues
 * asks TypeSafeEnum for the EditMenuItem values that apply to the current product. Static field
 * initializers run in textual order, so Edit must stay declared above the entries that pass it as
 * parent, or they would receive null.
 */
using System.Collections.Generic;
using System.Windows.Input;
using JetBrains.Annotations;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Main.Menu
{
    /// <summary>
    /// Edit menu definition.  
    /// </summary>
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    public class EditMenuItem : MenuItem
    {
        #region Constructors

        /// <summary>
        /// Builds the top-level Edit entry, which has no parent and no command.
        /// </summary>
        private EditMenuItem()
        {
        }

        /// <summary>
        /// Used to create a MenuItem with just a command
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="command">queryCommand</param>
        private EditMenuItem(MenuItem parent, ICommand command)
            : base(parent, command)
        {
        }

        /// <summary>
        /// The gesture text is a display string passed through as written.
        /// </summary>
        private EditMenuItem(MenuItem parent, string inputGestureText, ICommand command)
            : base(parent, inputGestureText, command)
        {
        }

        #endregion

        #region Menu item definitions

        [I18NName(9711)]
        public static readonly MenuItem Edit = new EditMenuItem();

        [I18NName(16303)]
        public static readonly MenuItem Cut = new EditMenuItem(Edit, "Ctrl+X",
            Singleton<EditMenuHandler>.Instance.CutCommand);

        [I18NName(16304)]
        public static readonly MenuItem Copy = new EditMenuItem(Edit, "Ctrl + C",
            Singleton<EditMenuHandler>.Instance.CopyCommand);

        [I18NName(16305)]
        public static readonly MenuItem Paste = new EditMenuItem(Edit, "Ctrl + V",
            Singleton<EditMenuHandler>.Instance.PasteCommand);

        /// <summary>
        /// Uses the constructor without gesture text, so this entry shows no shortcut.
        /// </summary>
        [I18NName(16306)]
        public static readonly MenuItem ShowPasteSpecialPopup = new EditMenuItem(Edit, Singleton<EditMenuHandler>.Instance.ShowPasteSpecialPopupCommand);

        #endregion

        /// <summary>
        /// Lets TypeSafeEnum filter the declared entries by the running product rather than
        /// returning all of them.
        /// </summary>
        protected override ICollection<MenuItem> GetDeclaredValues()
        {
            return TypeSafeEnum.GetValuesForCurrentProduct<EditMenuItem, MenuItem>();
        }
    }
}
