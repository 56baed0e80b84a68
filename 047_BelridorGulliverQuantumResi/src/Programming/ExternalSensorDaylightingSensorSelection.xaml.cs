/*
 * Keeps the given UI context in this control's resources, merges the shared device resources, and
 * exposes the control's data context through IView.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public partial class ExternalSensorDaylightingSensorSelection : UserControl, IView, IUIContextAware
    {
        public ExternalSensorDaylightingSensorSelection(UIContext uiContext)
        {
            // Set before InitializeComponent so the context and merged device resources are
            // already in Resources when the markup is built.
            this.UIContext = uiContext;

            InitializeComponent();
        }

        public UIContext UIContext
        {
            get
            {
                // Yields null if nothing is stored under the key or it is not a UIContext.
                return this.Resources["UIContext"] as UIContext;
            }
            private set
            {
                this.Resources["UIContext"] = value;

                // Runs only from the constructor, so the dictionary is merged once.
                ResourceDictionary resourceDictionary = Application.LoadComponent(new Uri("Programming/Devices/Resources.xaml", UriKind.Relative)) as ResourceDictionary;

                this.Resources.MergedDictionaries.Add(resourceDictionary);
            }
        }

        /// <summary>
        /// Forwards to the element's own DataContext, so bindings in the markup see what IView
        /// callers assign.
        /// </summary>
        object IView.DataContext
        {
            get
            {
                return base.DataContext;
            }
            set
            {
                base.DataContext = value;
            }
        }
    }
}
