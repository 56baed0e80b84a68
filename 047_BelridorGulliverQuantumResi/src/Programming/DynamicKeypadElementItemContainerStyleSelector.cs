/*
 * Chooses the container style for each node of the keypad element tree from the runtime type of
 * its item. Area UIs, feature groups, keypad pages, function groups and load controls each get the
 * style held in the matching property. The styles are plain public properties with no defaults, so
 * each must be assigned, typically where the selector is declared, before SelectStyle can return
 * anything but null.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class DynamicKeypadElementItemContainerStyleSelector : StyleSelector
    {
        // Fields
        private System.Windows.Style touchAreaStyle;
        private System.Windows.Style touchFeatureGroupStyle;
        private System.Windows.Style touchKeypadStyle;
        private System.Windows.Style touchFunctionGroupStyle;
        private System.Windows.Style dynamicKeypadLoadControlStyle;

        /// <summary>
        /// The checks run in a fixed order and the first match wins. An item of any other type, or
        /// a matching type whose style property was never set, yields null, and WPF then applies no
        /// selected style to that container.
        /// </summary>
        public override System.Windows.Style SelectStyle(object item, System.Windows.DependencyObject container)
        {
            System.Windows.Style styleForContainer = null;

            // If one of these types derived from another type tested later, this earlier test
            // would claim it, so reordering the branches can change which style a node gets.
            if (item is TouchscreenAreaUserInterfaceModelView)
            {
                styleForContainer = this.TouchAreaStyle;
            }
            else if (item is TouchScreenFeatureGroupModelView)
            {
                styleForContainer = this.TouchFeatureGroupStyle;
            }
            else if (item is TouchscreenKeypadUserInterfaceModelView)
            {
                styleForContainer = this.TouchKeypadStyle;
            }
            else if (item is TouchscreenFunctionGroupModelView)
            {
                styleForContainer = this.TouchFunctionGroupStyle;
            }
            else if (item is DynamicKeypadLoadControlModelView)
            {
                styleForContainer = this.DynamicKeypadLoadControlStyle;
            }

            return styleForContainer;
        }

        // Properties
        public System.Windows.Style TouchAreaStyle
        {
            get
            {
                return this.touchAreaStyle;
            }
            set
            {
                this.touchAreaStyle = value;
            }
        }

        public System.Windows.Style TouchFeatureGroupStyle
        {
            get
            {
                return this.touchFeatureGroupStyle;
            }
            set
            {
                this.touchFeatureGroupStyle = value;
            }
        }

        public System.Windows.Style TouchKeypadStyle
        {
            get
            {
                return this.touchKeypadStyle;
            }
            set
            {
                this.touchKeypadStyle = value;
            }
        }

        public System.Windows.Style TouchFunctionGroupStyle
        {
            get
            {
                return this.touchFunctionGroupStyle;
            }
            set
            {
                this.touchFunctionGroupStyle = value;
            }
        }

        public System.Windows.Style DynamicKeypadLoadControlStyle
        {
            get
            {
                return this.dynamicKeypadLoadControlStyle;
            }
            set
            {
                this.dynamicKeypadLoadControlStyle = value;
            }
        }
    }
}
