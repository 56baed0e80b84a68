/*
 * An ItemsControl that shows the merged column headers of the ExtendedDataGrid it sits within.
 * When its template is applied, it finds that grid through the TemplatedParent chain, builds a
 * MergedColumnHeaderCollection from the grid's columns, and registers itself on the grid. The grid
 * can then call ReCalculateMergedColumnWidth, which asks every header to resize. Items are shown
 * in MergedColumnHeader containers unless they already are one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class MergedDataGridColumnHeaderPresenter : ItemsControl
    {
        private ExtendedDataGrid _parentDataGrid;

        static MergedDataGridColumnHeaderPresenter()
        {
            Type ownerType = typeof(MergedDataGridColumnHeaderPresenter);
            DefaultStyleKeyProperty.OverrideMetadata(ownerType, new FrameworkPropertyMetadata(ownerType));
            FocusableProperty.OverrideMetadata(ownerType, new FrameworkPropertyMetadata(false));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ExtendedDataGrid parentDataGrid = this.ParentDataGrid;
            if (parentDataGrid != null)
            {
                this.ItemsSource = new MergedColumnHeaderCollection(parentDataGrid.Columns);
                parentDataGrid.MergedDataGridColumnHeaderPresenter = this;
            }
        }

        /// <summary>
        /// Clips drawing to the presenter's own rendered size, so headers shifted beyond its bounds
        /// are not painted. The geometry is frozen because it is never changed.
        /// </summary>
        protected override Geometry GetLayoutClip(Size layoutSlotSize)
        {
            var rect = new RectangleGeometry(new Rect(this.RenderSize));
            rect.Freeze();
            return rect;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new MergedColumnHeader();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is MergedColumnHeader;
        }

        private MergedColumnHeaderCollection HeaderCollection
        {
            get
            {
                return this.ItemsSource as MergedColumnHeaderCollection;
            }
        }

        internal ExtendedDataGrid ParentDataGrid
        {
            get
            {
                // The grid is cached once found; while none is found, every access searches again.
                if (_parentDataGrid == null)
                {
                    _parentDataGrid = FindParent<ExtendedDataGrid>(this);
                }

                return _parentDataGrid;
            }
        }

        /// <summary>
        /// Relies on OnApplyTemplate having set ItemsSource to a MergedColumnHeaderCollection.
        /// </summary>
        public void ReCalculateMergedColumnWidth()
        {
            foreach (MergedColumnHeader mergedColumnHeader in HeaderCollection)
            {
                mergedColumnHeader.ReCalculateColumnWidth();
            }
        }

        /// <summary>
        /// Follows TemplatedParent links, not the visual or logical tree, so it finds T only when
        /// element was created by a template of T or of something templated by T. It returns null
        /// when the chain ends first.
        /// </summary>
        public static T FindParent<T>(FrameworkElement element) where T : FrameworkElement
        {
            FrameworkElement framework = element.TemplatedParent as FrameworkElement;
            while (framework != null)
            {
                T target = framework as T;
                if (target != null)
                {
                    return target;
                }

                framework = framework.TemplatedParent as FrameworkElement;
            }
            return default(T);
        }
    }
}
