/*
 * Extends the spin box so that whenever its value text box or either repeat button loses focus,
 * Value is reloaded from its binding source. Whatever the control holds is then replaced by what
 * the source holds. The template parts are looked up and wired on Loaded rather than in
 * OnApplyTemplate, and Dispose unhooks the same handlers. Without a binding on Value, the
 * focus-loss step adds nothing to the base behaviour.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Controls.Primitives;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class ValueRevertingNumericUpDownControl : NumericUpDownControl, IDisposable
    {
        private RepeatButton increaseRepeatButton;
        private RepeatButton decreaseRepeatButton;
        private bool isDisposed;        
        
        public ValueRevertingNumericUpDownControl()
        {
            Loaded += ValueRevertingNumericUpDownControl_Loaded;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool isDisposing)
        {
            // The isDisposed flag makes repeated calls do nothing, and handlers are removed only
            // when called from the public Dispose.
            if (!isDisposed)
            {
                if (isDisposing)
                {
                    Loaded -= ValueRevertingNumericUpDownControl_Loaded;
                    if(textBox !=null)
                    {
                        textBox.PreviewKeyDown -= textBox_PreviewKeyDown;
                        textBox.LostFocus -= visualChild_LostFocus;
                    }
                    if(increaseRepeatButton !=null)
                    {
                        increaseRepeatButton.LostFocus -= visualChild_LostFocus;
                    }
                    if(decreaseRepeatButton !=null)
                    {
                        decreaseRepeatButton.LostFocus -= visualChild_LostFocus;
                    }
                }
                isDisposed=true;
            }
        }

        void ValueRevertingNumericUpDownControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Looks up PART_ValueTextBox and overwrites the base class's text box field, leaving
            // it null if the template has no such part; the base key filter is attached to it
            // here.
            this.textBox = Template.FindName("PART_ValueTextBox", this) as TextBox;
            if(textBox != null)
            {
                textBox.PreviewKeyDown -= textBox_PreviewKeyDown;
                textBox.LostFocus -= visualChild_LostFocus;
                textBox.PreviewKeyDown += textBox_PreviewKeyDown;
                textBox.LostFocus +=visualChild_LostFocus;
            }
            this.increaseRepeatButton = Template.FindName("IncreaseCommandRepeatButton", this) as RepeatButton;
            if (increaseRepeatButton != null)
            {
                increaseRepeatButton.LostFocus -= visualChild_LostFocus;
                increaseRepeatButton.LostFocus += visualChild_LostFocus;
            }
            this.decreaseRepeatButton = Template.FindName("DecreaseCommandRepeatButton", this) as RepeatButton;
            if (decreaseRepeatButton != null)
            {
                decreaseRepeatButton.LostFocus -= visualChild_LostFocus;
                decreaseRepeatButton.LostFocus += visualChild_LostFocus;
            }
        }

        void visualChild_LostFocus(object sender, RoutedEventArgs e)
        {
            OnLostFocus(e);
        }
        
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            // UpdateTarget copies the binding source into Value, so an edit the source did not
            // take is reverted to the source's value.
            System.Windows.Data.BindingExpression bindingExpression =
                            BindingOperations.GetBindingExpression(this, NumericUpDownControl.ValueProperty);
            if (bindingExpression != null)
            {
                bindingExpression.UpdateTarget();
            }
        }
    }    
}
