/*
 * Adds a Label string and an IsTextOnBottom flag that a control template can bind to. Changes of
 * Maximum are handled through a PropertyChangeNotifier that the constructor creates for each
 * instance.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    // Used to extend the default Progress bar with a label.
    public class ExtendedProgressBar : ProgressBar
    {
        /// <summary>
        /// Held in a field, so the notifier and its ValueChanged subscription stay reachable for as
        /// long as the bar is.
        /// </summary>
        private PropertyChangeNotifier maximumChangedNotifier;

        public ExtendedProgressBar()
        {
            this.maximumChangedNotifier = new PropertyChangeNotifier(this, "Maximum");
            this.maximumChangedNotifier.ValueChanged += new EventHandler(MaximumProperty_OnValueChanged);
        }

        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(nameof(Label), typeof(string), typeof(ExtendedProgressBar), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty IsTextOnBottomProperty = DependencyProperty.Register(nameof(IsTextOnBottom), typeof(bool), typeof(ExtendedProgressBar), new PropertyMetadata(false));

        public string Label
        {
            get
            {
                return (string)GetValue(LabelProperty);
            }
            set
            {
                SetValue(LabelProperty, value);
            }
        }

        public bool IsTextOnBottom
        {
            get
            {
                return (bool)GetValue(IsTextOnBottomProperty);
            }
            set
            {
                SetValue(IsTextOnBottomProperty, value);
            }
        }

        /// <summary>
        /// Flipping IsIndeterminate twice leaves it at its original value but puts the bar through
        /// two changes of that property, so anything that reacts to IsIndeterminate updates after
        /// Maximum changes.
        /// </summary>
        private void MaximumProperty_OnValueChanged(object sender, EventArgs e)
        {
            this.IsIndeterminate = !this.IsIndeterminate;
            this.IsIndeterminate = !this.IsIndeterminate;
        }
    }
}
