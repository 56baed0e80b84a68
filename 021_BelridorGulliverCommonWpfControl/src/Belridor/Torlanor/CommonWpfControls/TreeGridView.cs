/*
 * Supplies two value converters and a GridViewColumn subclass for a tree-shaped grid. One
 * converter turns a row height into a rectangle one unit wide and that tall. The other multiplies
 * a tree level by an indent size to get a left margin. The column hides by setting its Width to 0
 * and shows again with Width NaN, and while it is visible it pushes any width change that leaves
 * it narrower than MinWidth back up to MinWidth.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Converts a row height to a viewport rectangle of that height.
    /// </summary>
    public class RowHeightToViewPortConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var height = System.Convert.ToDouble(value);
            return new Rect(0, 0, 1, height);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Converts a tree level and an indent size to a left margin.
    /// </summary>
    public class LevelToIndentConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Both casts unbox directly, so values[0] must be a boxed int and values[1] a boxed
            // double, or an InvalidCastException is thrown. For example, level 3 with indent 16.0
            // gives a left margin of 48.
            var level = (int)values[0];
            var indentSize = (double)values[1];
            return new Thickness(level * indentSize, 0, 0, 0);
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Represents a tree grid column.
    /// </summary>
    public class TreeGridColumn : GridViewColumn
    {
        public static readonly DependencyProperty CanHideProperty = DependencyProperty.RegisterAttached("CanHide", typeof(bool), typeof(TreeGridColumn), new PropertyMetadata(true, CanHidePropertyChanged));

        /// <summary>
        /// Registers the IsVisible attached property.
        /// </summary>
        public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.RegisterAttached("IsVisible", typeof(bool), typeof(TreeGridColumn), new PropertyMetadata(true, IsVisiblePropertyChanged));
        private double minWidth;

        public bool CanHide
        {
            get { return (bool)this.GetValue(CanHideProperty); }
            set { this.SetValue(CanHideProperty, value); }
        }

        public bool IsVisible
        {
            get { return (bool)this.GetValue(IsVisibleProperty); }
            set { this.SetValue(IsVisibleProperty, value); }
        }

        /// <summary>
        /// A plain CLR property rather than a dependency property: it raises PropertyChanged for
        /// binding sources but cannot be a binding target, and changing it does not resize the
        /// column until Width changes next.
        /// </summary>
        public double MinWidth
        {
            get
            {
                return this.minWidth;
            }
            set
            {
                if (this.minWidth != value)
                {
                    this.minWidth = value;
                    this.OnPropertyChanged("MinWidth");
                }
            }
        }

        #region Public and Protected Methods

        private static void CanHidePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var newCanHide = (bool)args.NewValue;
        }

        private static void IsVisiblePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var column = obj as TreeGridColumn;
            column.SetTreeGridColumnWidthByVisibility();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // The IsVisible check is what lets hiding work: IsVisible is already false when its
            // callback sets Width to 0, so the clamp is skipped and the column can collapse below
            // MinWidth.
            if (e.Property == GridViewColumn.WidthProperty && this.IsVisible && (double)e.NewValue < this.MinWidth)
            {
                this.Width = this.MinWidth;
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            var propertyChangedEventArgs = new System.ComponentModel.PropertyChangedEventArgs(propertyName);
            this.OnPropertyChanged(propertyChangedEventArgs);
        }
        #endregion //Public and Protected Methods


        #region Private Methods
        /// <summary>
        /// NaN makes the column size to its content, which is the value that Auto maps to in XAML.
        /// </summary>
        private void SetTreeGridColumnWidthByVisibility()
        {
            //No issue remarked when setting NaN, instead of setting Auto
            this.Width = this.IsVisible ? Double.NaN : 0;
        }

        #endregion //Private Methods
    }

    /// <summary>
    /// Pairs an item Type with the name of its children property, stored as a plain string.
    /// </summary>
    public class ItemTypeChildrenMap
    {
        public Type Type { get; set; }
        public string ChildrenProperty { get; set; }
    }
}
