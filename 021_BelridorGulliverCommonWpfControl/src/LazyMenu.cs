/*
 * A menu whose top-level items are wrapped in LazyMenuItem containers, so the first level of
 * submenus also loads on demand.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class LazyMenu : Menu
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new LazyMenuItem();
        }

        protected override bool IsItemItsOwnContainerOverride( object item )
        {
            return item is LazyMenuItem;
        }
    }
}
