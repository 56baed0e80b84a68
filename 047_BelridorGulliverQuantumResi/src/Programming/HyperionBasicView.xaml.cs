/*
 * Shows and hides the data grid rows for areas and their shade groups when the user clicks an
 * expand or collapse image. The click handler flips the image and its Tag, then works from the
 * selected row's Area. For a leaf area it toggles that area's shade group rows; for a non-leaf
 * area it walks the child areas recursively. When rows are being shown, each branch is checked
 * against its own parent's image state, which is found by searching the visual tree by name, so a
 * branch the user collapsed stays collapsed. The composer gets the view from the service locator.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Quote.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for HyperionBasicView.xaml
    /// </summary>
    public partial class HyperionBasicView : UserControl, IView, IUIContextAware
    {
        public HyperionBasicView(UIContext uiContext)
        {
            // The value is stored in Resources before InitializeComponent, so the entry already
            // exists while the markup is loaded.
            UIContext = uiContext;
            this.InitializeComponent();
        }

        public UIContext UIContext
        {
            // The value lives in the Resources dictionary under "UIContext", so the getter returns
            // null if that entry is missing or is not a UIContext.
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        /// <summary>
        /// Both images are shared by every toggle. A Tag of "Collapse" goes with the minus image
        /// and means the rows below are currently shown.
        /// </summary>
        BitmapImage Expand = new BitmapImage(new Uri($"/Belridor.Gulliver.WpfResources;component/Images/plus.png", UriKind.Relative));
        BitmapImage Collapse = new BitmapImage(new Uri($"/Belridor.Gulliver.WpfResources;component/Images/minus.png", UriKind.Relative));
        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Image img = sender as Image;
            Visibility visibility = Visibility.Visible;
            // A Tag of "Collapse" means this click hides the rows and switches to the plus image.
            // Any other Tag shows the rows and switches to the minus image.
            if (img.Tag.ToString().CompareTo("Collapse") == 0)
            {
                visibility = Visibility.Collapsed;
                img.Source = Expand;
                img.Tag = "Expand";
            }
            else
            {
                img.Source = Collapse;
                img.Tag = "Collapse";
            }
            // The row is found from the grid's SelectedIndex, not from the clicked image.
            DataGridRow targetDataGridRow = (DataGridRow)areaWithShadowSensorShadesList.ItemContainerGenerator.ContainerFromIndex(areaWithShadowSensorShadesList.SelectedIndex);
            var Area = targetDataGridRow.DataContext as Belridor.Gulliver.DomainObjects.Area;
            // Leaf areas own shade group rows, while non-leaf areas own child area rows.
            if (Area.IsLeaf)
            {
                ExpandOrCollapseChildShadeGroup(Area, visibility);
            }
            else
            {
                ShowOrCollapseArea(Area, visibility);
            }
        }

        /// <summary>
        /// Collapsing hides every descendant row unconditionally. Showing makes a child row visible
        /// only when the parent area's NonLeafAreaGrid image has the Tag "Collapse", and only then
        /// recurses. Children with no generated row container are skipped entirely.
        /// </summary>
        private void ShowOrCollapseArea(Area area, Visibility visibility)
        {
            foreach (var currentArea in area.GetAreas())
            {
                var targetDataGridRow = areaWithShadowSensorShadesList.ItemContainerGenerator.ContainerFromItem(currentArea) as DataGridRow;
                if (targetDataGridRow != null)
                {
                    if (visibility == Visibility.Visible)
                    {
                        var currentAreaDataGridRow = areaWithShadowSensorShadesList.ItemContainerGenerator.ContainerFromItem(area) as DataGridRow;
                        if (currentAreaDataGridRow != null)
                        {
                            var nonLeafAreaGrid = GetFrameworkElementByName<Grid>(currentAreaDataGridRow, "NonLeafAreaGrid");
                            if (nonLeafAreaGrid != null)
                            {
                                var collapeExpandImage = GetFrameworkElementByName<Image>(nonLeafAreaGrid, "imgExpandCollapse");
                                if (collapeExpandImage != null && collapeExpandImage.Tag.ToString().CompareTo("Collapse") == 0)
                                {
                                    targetDataGridRow.Visibility = visibility;
                                    ShowOrCollapseArea(currentArea, visibility);
                                }
                            }
                        }
                    }
                    else
                    {
                        targetDataGridRow.Visibility = visibility;
                        ShowOrCollapseArea(currentArea, visibility);
                    }
                    // The shade groups of a leaf child are handled even when its row was not shown
                    // here, because ExpandOrCollapseChildShadeGroup checks the leaf row's
                    // visibility and toggle before showing anything.
                    if (currentArea.IsLeaf)
                    {
                        ExpandOrCollapseChildShadeGroup(currentArea, visibility);
                    }
                }
            }
        }
        private void ExpandOrCollapseChildShadeGroup(Area area, Visibility visibility)
        {

            IEnumerable<ShadeGroup> shadeGroups;


            // When the box is unchecked, ineligible shade groups are dropped from the list, so
            // this pass never changes the visibility of their rows.
            if (ChkShowUneligibleShades.IsChecked.Value == false)
            {
                shadeGroups = area.GetShadeGroups().Where(shade => !shade.ShadeType.IsHyperionInEligibleShade());
            }
            else
            {
                shadeGroups = area.GetShadeGroups();
            }

            foreach (var currentShadeGroup in shadeGroups)
            {
                var targetDataGridRow = areaWithShadowSensorShadesList.ItemContainerGenerator.ContainerFromItem(currentShadeGroup) as DataGridRow;
                // A shade group row is shown only when the leaf area row is itself visible and its
                // LeafAreaGrid image has the Tag "Collapse". For example, a leaf that still shows
                // the plus image keeps its shades hidden even after its parent is expanded.
                if (visibility == Visibility.Visible)
                {
                    var currentAreaDataGridRow = areaWithShadowSensorShadesList.ItemContainerGenerator.ContainerFromItem(area) as DataGridRow;

                    if (currentAreaDataGridRow != null && currentAreaDataGridRow.Visibility == Visibility.Visible && targetDataGridRow != null)
                    {
                        var leafAreaGrid = GetFrameworkElementByName<Grid>(currentAreaDataGridRow, "LeafAreaGrid");
                        if (leafAreaGrid != null)
                        {
                            var collapeExpandImage = GetFrameworkElementByName<Image>(leafAreaGrid, "imgExpandCollapse");
                            if (collapeExpandImage != null && collapeExpandImage.Tag.ToString().CompareTo("Collapse") == 0)
                            {
                                targetDataGridRow.Visibility = visibility;
                            }
                        }

                    }

                }

                else if (targetDataGridRow != null)
                {
                    targetDataGridRow.Visibility = visibility;
                }
            }
        }
        /// <summary>
        /// Searches the visual tree depth-first and returns the first element whose exact type is
        /// T, so subclasses do not match. If name is null or empty, the first element of that type
        /// is returned. Returns null if nothing matches.
        /// </summary>
        public static T GetFrameworkElementByName<T>(FrameworkElement frameworkElement, string name)
           where T : FrameworkElement
        {
            FrameworkElement foundframeworkElement = null;

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(frameworkElement); i++)
            {

                foundframeworkElement = VisualTreeHelper.GetChild(frameworkElement, i) as FrameworkElement;

                if (foundframeworkElement != null)
                {
                    if (foundframeworkElement.GetType() == typeof(T))
                    {
                        if (string.IsNullOrEmpty(name) || foundframeworkElement.Name == name)
                            return foundframeworkElement as T;
                    }
                    // Recurses into each child before moving on to its next sibling, so matches
                    // deeper in earlier branches win over later siblings.
                    foundframeworkElement = (FrameworkElement)GetFrameworkElementByName<T>(foundframeworkElement, name);

                    if (foundframeworkElement != null)
                        return foundframeworkElement as T;
                }
            }
            return null;
        }
    }
    #region " View Composer "
    /// <summary>
    /// Passes the view model to the base ViewComposer and builds the view through the service
    /// locator.
    /// </summary>
    public class HyperionBasicViewComposer : ViewComposer
    {
        public HyperionBasicViewComposer(HyperionBasicViewModel programHyperionViewModel) : base(programHyperionViewModel)
        {

        }
        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(HyperionBasicView));
        }
    }
    #endregion " View Composer "
}
