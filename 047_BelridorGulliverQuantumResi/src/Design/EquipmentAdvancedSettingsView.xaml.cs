/*
 * Hosts the advanced-settings user control. It keeps its UI context in its own resource
 * dictionary, where it can be looked up by the "UIContext" key, and exposes DataContext through
 * the IView interface so the view model can be attached.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    #region Constructor

    /// <summary>
    /// Advanced settings view
    /// </summary>
    public partial class EquipmentAdvancedSettingsView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="uiContext">The UI context to associate with this view.</param>
        public EquipmentAdvancedSettingsView(UIContext uiContext)
        {
            // UIContext is assigned before InitializeComponent, so the context resource and the
            // merged design resources already exist when the markup is parsed.
            UIContext = uiContext;
            InitializeComponent();
        }
        #endregion

        #region UIContext

        /// <summary>
        /// Gets or sets the UI context with which this view is associated.
        /// </summary>
        public UIContext UIContext
        {
            get
            {
                return Resources["UIContext"] as UIContext;
            }

            private set
            {
                this.Resources["UIContext"] = value;
                // The private setter is only called from the constructor, so the shared design
                // resources are loaded and merged once per view.
                ResourceDictionary resourceDictionary = Application.LoadComponent(new Uri(@"Design/Resources.xaml", UriKind.Relative)) as ResourceDictionary;
                this.Resources.MergedDictionaries.Add(resourceDictionary);
            }
        }

        object IView.DataContext
        {
            get
            {
                return this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }
        #endregion
    }
}
