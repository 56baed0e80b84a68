/*
 * Declares the Help menu root and its entries as static items. Every entry takes Help as its
 * parent, and none is given a shortcut or a command.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure;
namespace Belridor.Gulliver.QuantumResi.Main.Menu
{
    public class HelpMenuItem : MenuItem
    {
        #region fields

        /// <summary>
        /// Declared before the entries that reference it, because static initializers run in
        /// textual order.
        /// </summary>
        [I18NName(9716)]
        public static readonly MenuItem Help = new HelpMenuItem();

        [I18NName(18690)]
        public static readonly MenuItem WhatsNew = new HelpMenuItem(Help);

        [I18NName(18689)]
        public static readonly MenuItem UserGuide = new HelpMenuItem(Help);

        [I18NName(18736)]
        public static readonly MenuItem FAQ = new HelpMenuItem(Help);

        [I18NName(18733)]
        public static readonly MenuItem Tutorials = new HelpMenuItem(Help);

        [I18NName(18691)]
        public static readonly MenuItem Support = new HelpMenuItem(Help);

        [I18NName(9730)]
        public static readonly MenuItem ShowAboutDialog = new HelpMenuItem(Help);

        #endregion

        #region constructors

        private HelpMenuItem()
        {
        }

        /// <summary>
        /// Only parent-only construction is offered, so entries here get no shortcut or command
        /// from their constructors. Command stays publicly settable.
        /// </summary>
        private HelpMenuItem(MenuItem parent)
            : base(parent)
        {
            
        }

        #endregion

        /// <summary>
        /// Lets ChildrenMenuItems find Help's entries among the HelpMenuItem values.
        /// </summary>
        protected override System.Collections.Generic.ICollection<MenuItem> GetDeclaredValues()
        {
            return Infrastructure.Utilities.TypeSafeEnum.GetValuesForCurrentProduct<HelpMenuItem, MenuItem>();
        }
    }
}
