/*
 * Carries one bindable Data value. As a Freezable, an instance placed in resources can bind to the
 * surrounding DataContext, so elements outside the visual tree can reach it.
 */
using System.Windows;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    /// <summary>
    /// Freezable class for data binding to anything that requires a copy of data represented
    /// inside a BindingProxy Element.
    /// </summary>
    public class BindingProxy : Freezable
    {
        #region STATIC_MEMBERS
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof (object), typeof (BindingProxy), new UIPropertyMetadata(null));
        #endregion

        #region INSTANCE_PROPERTIES
        /// <summary>
        /// Required by Freezable, which creates the empty instance here and then copies Data onto
        /// clones.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }
        public object Data
        {
            get { return (object)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }
        #endregion
    }
}
