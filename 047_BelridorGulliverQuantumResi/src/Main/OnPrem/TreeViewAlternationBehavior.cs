/*
 * An attached property that gives a TreeView striped row backgrounds. Setting it to true hooks
 * events on the tree and on each realized item so that, whenever items change, containers are
 * generated, or a node expands or collapses, the stripes are recalculated over all visible rows in
 * display order.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Main.OnPrem;

public static class TreeViewAlternationBehavior
{
    public static readonly DependencyProperty EnableAlternatingRowsProperty =
        DependencyProperty.RegisterAttached(
            "EnableAlternatingRows",
            typeof(bool),
            typeof(TreeViewAlternationBehavior),
            new PropertyMetadata(false, OnEnableAlternatingRowsChanged));

    /// <summary>
    /// A private flag on each item container so that its handlers are attached only once, even
    /// though every walk visits it again.
    /// </summary>
    private static readonly DependencyProperty IsHookedProperty =
        DependencyProperty.RegisterAttached(
            "IsHooked",
            typeof(bool),
            typeof(TreeViewAlternationBehavior),
            new PropertyMetadata(false));

    public static bool GetEnableAlternatingRows(DependencyObject obj)
    {
        return (bool)obj.GetValue(EnableAlternatingRowsProperty);
    }

    public static void SetEnableAlternatingRows(DependencyObject obj, bool value)
    {
        obj.SetValue(EnableAlternatingRowsProperty, value);
    }

    private static void OnEnableAlternatingRowsChanged(
        DependencyObject d,
        DependencyPropertyChangedEventArgs e)
    {
        // Only a change to true on a TreeView attaches handlers. Any other target or value is
        // ignored.
        if (d is not TreeView treeView || !(bool)e.NewValue)
        {
            return;
        }

        treeView.Loaded += (_, _) => OnTreeChanged(treeView);

        treeView.ItemContainerGenerator.ItemsChanged +=
            (_, _) => OnTreeChanged(treeView);

        treeView.ItemContainerGenerator.StatusChanged += (_, _) =>
        {
            if (treeView.ItemContainerGenerator.Status ==
                System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                OnTreeChanged(treeView);
            }
        };
    }

    private static void OnTreeChanged(TreeView treeView)
    {
        // The counter is shared across all levels, so colours alternate by visible row and not by
        // depth. For example, with A expanded to show A1 and A2, followed by B, the rows get
        // plain, alternate, plain, alternate.
        var index = 0;
        Walk(treeView, treeView, ref index);
    }

    private static void Walk(TreeView treeView, ItemsControl parent, ref int index)
    {
        foreach (var item in parent.Items)
        {
            var container = parent.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
            // Items without a generated container are skipped and do not advance the counter.
            if (container == null)
            {
                continue;
            }

            // Uses a resource reference, so the brush follows later resource changes instead of
            // fixing its current value.
            container.SetResourceReference(
                Control.BackgroundProperty,
                index % 2 == 0
                    ? "ListPlainBackgroundBrush"
                    : "ShortCutAlternatingRowBrush");

            index++;

            HookContainer(treeView, container);

            // Goes into children only when the node is expanded and its containers exist.
            // Collapsed subtrees take no stripe indices.
            if (container.IsExpanded &&
                container.ItemContainerGenerator.Status ==
                System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                Walk(treeView, container, ref index);
            }
        }
    }

    private static void HookContainer(TreeView treeView, TreeViewItem container)
    {
        if ((bool)container.GetValue(IsHookedProperty))
        {
            return;
        }

        container.SetValue(IsHookedProperty, true);

        container.Expanded += (_, _) => OnTreeChanged(treeView);
        container.Collapsed += (_, _) => OnTreeChanged(treeView);

        container.ItemContainerGenerator.StatusChanged += (_, _) =>
        {
            if (container.ItemContainerGenerator.Status ==
                System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                OnTreeChanged(treeView);
            }
        };

        container.ItemContainerGenerator.ItemsChanged +=
            (_, _) => OnTreeChanged(treeView);
    }
}
