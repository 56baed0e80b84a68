/*
 * List box row that lets its ExtendedListBox parent decide when a click selects it. With
 * IsCustomSelectionMode on and the MouseUp trigger, the base press handling is skipped and
 * selection runs on release instead, through ListBoxItem's non-public HandleMouseButtonDown. A
 * right-button release also opens the row's context menu on the dispatcher, unless the click came
 * from inside a TextBox. Rows outside an ExtendedListBox ignore presses entirely.
 */
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Belridor.Gulliver.QuantumResi.Common;

public class ExtendedListBoxItem : ListBoxItem
{
    private ExtendedListBox ParentListBox
    {
        get
        {
            // Looked up on every access from the items control that generated this container; null
            // when the row does not sit in an ExtendedListBox.
            return ItemsControl.ItemsControlFromItemContainer(this) as ExtendedListBox;
        }
    }

    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        if (!e.Handled && this.ParentListBox != null)
        {
            // The default selection on press runs unless custom mode asks for release. In that
            // case the press is swallowed, and the row is not selected until the button comes up.
            if (!this.ParentListBox.IsCustomSelectionMode || this.ParentListBox.ExtendedListBoxSelectionTrigger == ExtendedListBoxSelectionMode.MouseDown)
            {
                base.OnMouseLeftButtonDown(e);
            }
        }
    }

    protected override void OnContentTemplateChanged(System.Windows.DataTemplate oldContentTemplate, System.Windows.DataTemplate newContentTemplate)
    {
        base.OnContentTemplateChanged(oldContentTemplate, newContentTemplate);
    }

    protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
    {
        if (!e.Handled && this.ParentListBox != null && this.ParentListBox.IsCustomSelectionMode && this.ParentListBox.ExtendedListBoxSelectionTrigger == ExtendedListBoxSelectionMode.MouseUp)
        {
            // Marks the release handled and invokes ListBoxItem's non-public HandleMouseButtonDown
            // by reflection with the left button, so the selection work normally done on press
            // runs now. The row is then made the parent list's logically focused element.
            e.Handled = true;
            MethodInfo hanleMouseButtonDown = typeof(ListBoxItem).GetMethod("HandleMouseButtonDown", BindingFlags.Instance | BindingFlags.NonPublic);
            object[] parametersArray = new object[] { (MouseButton.Left) };
            hanleMouseButtonDown.Invoke(this, parametersArray);
            FocusManager.SetFocusedElement(this.ParentListBox, this);
        }

        base.OnMouseLeftButtonUp(e);
    }

    protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
    {
        if (!e.Handled && this.ParentListBox != null)
        {
            if (!this.ParentListBox.IsCustomSelectionMode || this.ParentListBox.ExtendedListBoxSelectionTrigger == ExtendedListBoxSelectionMode.MouseDown)
            {
                base.OnMouseRightButtonDown(e);
            }
        }
    }

    protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
    {
        // On a right release in custom mode, only an unselected row is selected. Right-clicking a
        // row that is already selected leaves the current selection unchanged.
        if (!e.Handled && this.ParentListBox != null && this.ParentListBox.IsCustomSelectionMode && this.ParentListBox.ExtendedListBoxSelectionTrigger == ExtendedListBoxSelectionMode.MouseUp && !IsSelected)
        {
            e.Handled = true;
            MethodInfo hanleMouseButtonDown = typeof(ListBoxItem).GetMethod("HandleMouseButtonDown", BindingFlags.Instance | BindingFlags.NonPublic);
            object[] parametersArray = new object[] { (MouseButton.Right) };
            hanleMouseButtonDown.Invoke(this, parametersArray);
        }

        base.OnMouseRightButtonUp(e);

        // On right mouse button up, open the context menu unless the click came from within a text box
        if ((e.OriginalSource is System.Windows.UIElement ? UIHelper.FindVisualParent<TextBox>(e.OriginalSource as System.Windows.UIElement) : null) == null)
        {
            // Queued at Background priority, so the menu opens after the current input handling
            // has finished. It is placed on this row and opened only when it isn't already open.
            UtilityFunctions.RunOnUIThreadAsync(
                    this.Dispatcher,
                    new Action(
                    () =>
                {
                    if (this.ContextMenu != null && !this.ContextMenu.IsOpen)
                    {
                        this.ContextMenu.IsOpen = false;
                        this.ContextMenu.PlacementTarget = this;
                        this.ContextMenu.IsOpen = true;
                    }
                    return;
                }),
                    DispatcherPriority.Background);
        }
    }
}
