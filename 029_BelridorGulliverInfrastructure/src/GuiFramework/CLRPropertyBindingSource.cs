/*
 * Freezable that carries one bindable value, BindingTarget, for CLRPropertyBindingExtension. A WPF
 * binding sets BindingTarget, the Freezable then raises Changed, and the extension copies the
 * value into a plain CLR property.
 */
using System.Windows;
using System;
using System.Windows.Markup;

namespace Belridor.Gulliver.Infrastructure.GuiFramework
{
    [ContentProperty("BindingTarget")]
    public class CLRPropertyBindingSource : Freezable
    {
        //CLRPropertyBindingExtension is going to bind to this DependencyProperty
        public static readonly DependencyProperty BindingTargetProperty =
            DependencyProperty.Register("BindingTarget", typeof(object), typeof(CLRPropertyBindingSource),
                new UIPropertyMetadata((PropertyChangedCallback)null));

        public CLRPropertyBindingSource()
        {

        }

        public object BindingTarget
        {
            get { return (object)GetValue(BindingTargetProperty); }
            set { SetValue(BindingTargetProperty, value); }
        }

        #region Freezable overrides

        /// <summary>
        /// Creating the instance from GetType keeps a clone of a subclass as its own type, which
        /// requires a public parameterless constructor.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }

        /// <summary>
        /// Sealed so subclasses cannot alter cloning, which copies only what the Freezable base
        /// copies.
        /// </summary>
        protected sealed override void CloneCore(Freezable sourceFreezable)
        {
            base.CloneCore(sourceFreezable);
        }
        #endregion
    }
}
