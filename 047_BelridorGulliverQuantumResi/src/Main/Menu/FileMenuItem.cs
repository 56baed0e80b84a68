/*
 * Declares the File menu and its entries as static instances. Each entry is linked to the File
 * root through its constructor, and some also carry shortcut text shown beside the entry.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Main.Menu
{
    public class FileMenuItem : MenuItem
    {
        #region fields
        /// <summary>
        /// Must stay declared first. Static fields initialize in textual order, and every entry
        /// below passes File as its parent, which would still be null if File were declared later.
        /// </summary>
        [I18NName(9710)]
        public static readonly MenuItem File = new FileMenuItem();

        [I18NName(9717)]
        public static readonly MenuItem New = new FileMenuItem(FileMenuItem.File, "Ctrl+N");

        [I18NName(9718)]
        public static readonly MenuItem Open = new FileMenuItem(FileMenuItem.File, "Ctrl+O");

        [I18NName(9720)]
        public static readonly MenuItem Save = new FileMenuItem(FileMenuItem.File, "Ctrl+S");

        [I18NName(9721)]
        public static readonly MenuItem SaveAs = new FileMenuItem(FileMenuItem.File);

        [I18NName(9719)]
        public static readonly MenuItem Close = new FileMenuItem(FileMenuItem.File, "Ctrl+F4");

        [I18NName(7361)]
        public static readonly MenuItem RecentProjects = new FileMenuItem(FileMenuItem.File);

        /// <summary>
        /// Unlike its siblings, it has no localized name attribute and no shortcut.
        /// </summary>
        public static readonly MenuItem Seperator = new FileMenuItem(FileMenuItem.File);

        [I18NName(9722)]
        public static readonly MenuItem Exit = new FileMenuItem(FileMenuItem.File, "Alt+F4");

        #endregion

        #region constructors

        private FileMenuItem()
        {
        }

        private FileMenuItem(MenuItem parent)
            : base(parent)
        {
        }

        private FileMenuItem(MenuItem parent, string inputGestureText)
            : base(parent, inputGestureText)
        {
        }

        #endregion

        /// <summary>
        /// Supplies the FileMenuItem values that ChildrenMenuItems filters by parent to list File's
        /// entries.
        /// </summary>
        protected override System.Collections.Generic.ICollection<MenuItem> GetDeclaredValues()
        {
            return Infrastructure.Utilities.TypeSafeEnum.GetValuesForCurrentProduct<FileMenuItem, MenuItem>();
        }
    }
}
