/*
 * Base for the typed menu enumerations. Each instance knows its parent, its optional command and
 * its shortcut text. It finds its children by asking its subclass for all declared values and
 * keeping those whose Parent is this item.
 */
using System;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Main.Menu
{
    /// <summary>
    /// Menu item with associated command.
    /// Non-leaf menu items will have their command referenced as <b>null</b> value.
    /// </summary>
    public class MenuItem : TypeSafeEnum
    {
        #region constructors

        protected MenuItem()
        {
        }

        protected MenuItem(MenuItem parent)
            : this()
        {
            Parent = parent;
        }

        protected MenuItem(MenuItem parent, System.Windows.Input.ICommand command)
            : this(parent)
        {
            Command = command;
        }

        protected MenuItem(MenuItem parent, string inputGestureText)
            : this(parent)
        {
            InputGestureText = inputGestureText;
        }

        protected MenuItem(MenuItem parent, string inputGestureText, System.Windows.Input.ICommand command)
            : this(parent, command)
        {
            InputGestureText = inputGestureText;
        }

        #endregion

        public string ToolTip
        {
            get
            {
                // Removes underscores, which WPF uses to mark access keys, so "_File" becomes
                // "File".
                return Label.Replace("_", string.Empty);
            }
        }
        public System.Windows.Input.ICommand Command { get; set; }

        public String InputGestureText { get; private set; }
        public MenuItem Parent { get; private set; }

        public ICollection<MenuItem> ChildrenMenuItems
        {
            get
            {
                // Built anew on each read. Only values of the same subclass are searched, so a
                // child must be declared in its parent's type to be found.
                return GetDeclaredValues()
                            .Where(item => item.Parent == this)
                            .ToList();
            }
        }

        /// <summary>
        /// The base returns an empty list, so a subclass that doesn't override this reports no
        /// children.
        /// </summary>
        protected virtual ICollection<MenuItem> GetDeclaredValues()
        {
            return Collections<MenuItem>.EMPTY_LIST;
        }
    }
}
