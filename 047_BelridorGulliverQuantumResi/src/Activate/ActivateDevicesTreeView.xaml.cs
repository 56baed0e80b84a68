/*
 * Code-behind for the device activation screen. The constructor puts the supplied UIContext into
 * the control's resources before the markup loads. Check boxes are gathered as they load, so that
 * Dispose can detach its handler from each one and empty the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Activate;

public partial class ActivateDevicesTreeView : UserControl, IView, IUIContextAware, IDisposable
{
    #region Private Members

    private bool disposed;
    private bool preventPropertyChange;
    /// <summary>
    /// Holds each check box whose Loaded handler has run; only Dispose empties it.
    /// </summary>
    private List<CheckBox> checkBoxCollection = [];

    #endregion

    #region Public Properties

    public UIContext? UIContext
    {
        // Returns null when the "UIContext" resource is missing or holds another type.
        get => Resources["UIContext"] as UIContext;
        private set => Resources["UIContext"] = value;
    }

    object IView.DataContext
    {
        get => base.DataContext;
        set => base.DataContext = value;
    }

    #endregion

    #region Constructors and Destructor

    /// <summary>
    ///     Initializes a new instance of the ActivateDevicesTreeView class.
    /// </summary>
    public ActivateDevicesTreeView(UIContext uiContext)
    {
        // Set before InitializeComponent so the "UIContext" resource key already exists while the
        // markup loads.
        UIContext = uiContext;
        InitializeComponent();
    }

    #endregion

    #region Event Handlers

    /// <summary>
    ///     Handles the Loaded event of the stretchingAreaTreeView control.
    /// </summary>
    /// <param name="sender"> The source of the event. </param>
    /// <param name="e"> The <see cref="RoutedEventArgs" /> instance containing the event data. </param>
    private void stretchingAreaTreeView_Loaded(object sender, RoutedEventArgs e)
    {
        if (sender is TreeView panelView)
        {
            // The tree is fully expanded only when the project is not treated as a large system.
            if (!ProjectModelView.GetInstance.ShouldConsiderAsLargeSystem)
            {
                panelView.ExpandCollapseTreeNodes(true);
            }
        }
    }

    private void ShowActivationRequiringLinksCheckBox_Loaded(object sender, RoutedEventArgs e)
    {
        // Loaded can fire each time the control re-enters the visual tree, so the Contains check
        // keeps each check box listed once.
        if (sender is CheckBox checkBox && !checkBoxCollection.Contains(checkBox))
        {
            checkBoxCollection.Add(checkBox);
        }
    }

    #endregion

    #region IDisposable

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                // Runs while the list still holds every check box, before the handlers are
                // detached and the list is cleared.
                UtilityFunctions.ClearCheckBoxInternalValues(checkBoxCollection);
                checkBoxCollection.ForEach(checkBox => checkBox.Loaded -= ShowActivationRequiringLinksCheckBox_Loaded);
                checkBoxCollection.Clear();
            }

            // This is set even when disposing is false, so any later call does nothing.
            disposed = true;
        }
    }

    #endregion
}
