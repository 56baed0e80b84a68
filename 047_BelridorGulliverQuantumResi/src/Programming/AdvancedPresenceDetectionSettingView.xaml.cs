/*
 * Builds the presence-detection settings view on shared tree-grid styling and passes the view's
 * UIContext into that styling as a resource.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for AdvancedPresenceDetectionSettingView.xaml
    /// </summary>
    public partial class AdvancedPresenceDetectionSettingView : UserControl, IView, IUIContextAware
    {
        public AdvancedPresenceDetectionSettingView(UIContext uiContext)
        {
            UIContext = uiContext;
            ResourceDictionary rd = new ResourceDictionary();
            rd.Source = new Uri(QuantumResiConstants.TreeGridControlResourceSource);
            rd.Add("UIContext", UIContext);
            // The UIContext property is assigned first so the resource entry has a value. Clearing
            // before merging, and merging before InitializeComponent, leaves this dictionary as
            // the only merged resource when the XAML loads.
            Resources.Clear();
            Resources.MergedDictionaries.Add(rd);
            InitializeComponent();
        }

        public UIContext UIContext { get; private set; }
    }
}
