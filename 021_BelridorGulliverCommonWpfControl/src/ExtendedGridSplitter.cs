// This is an extended version of GridSplitter which collapses the neighbor column or row
// to zero width or height upon double clicking on the splitter.

namespace Belridor.Gulliver.CommonWpfControls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    /// <summary>
    /// Extended GridSplitter which provides Collapse to Left/Right/Top/Bottom when double clicked. For example, double clicking on a vertical 
    /// GridSplitter (that is GridSplitter with ResizeDirection="Columns") brings the left neighbor to left most position and hence left column 
    /// width becomes zero. Double clicking on it again brings it back to the left.
    /// </summary>    
    public class ExtendedGridSplitter : GridSplitter
    {
        #region Fields (5) 

        /// <summary>
        /// Identifies the ExtendedGridSplitterAlignment dependency property.
        /// </summary>
        public static readonly DependencyProperty ExtendedGridSplitterAlignmentProperty =
            DependencyProperty.Register("ExtendedGridSplitterAlignment", typeof(GridSplitterAlignment), typeof(ExtendedGridSplitter), new FrameworkPropertyMetadata(GridSplitterAlignment.None, new PropertyChangedCallback(OnSplitterAlignmentPropertyChanged)));

        /// <summary>
        /// Identifies the dependency property that indicates whether the top row of the grid should be visible or not.
        /// </summary>
        public static readonly DependencyProperty VisibilityChangedOnTopProperty =
            DependencyProperty.Register("VisibilityChangedOnTop", typeof(Visibility), typeof(ExtendedGridSplitter));

        /// <summary>
        /// Identifies the dependency property that indicates whether the bottom row of the grid should be visible or not.
        /// </summary>
        public static readonly DependencyProperty VisibilityChangedOnBottomProperty =
            DependencyProperty.Register("VisibilityChangedOnBottom", typeof(Visibility), typeof(ExtendedGridSplitter));

        /// <summary>
        /// Identifies the dependency property that indicates whether the splitter is shown without arrows.
        /// </summary>
        public static readonly DependencyProperty WithoutArrowsProperty =
            DependencyProperty.Register("WithoutArrows", typeof(bool), typeof(ExtendedGridSplitter));

        /// <summary>
        /// Identifies the dependency property that indicates whether the left column of the grid should be visible or not.
        /// </summary>
        public static readonly DependencyProperty VisibilityChangedOnLeftProperty =
            DependencyProperty.Register("VisibilityChangedOnLeft", typeof(Visibility), typeof(ExtendedGridSplitter));

        /// <summary>
        /// Identifies the dependency property that indicates whether the right column of the grid should be visible or not.
        /// </summary>
        public static readonly DependencyProperty VisibilityChangedOnRightProperty =
            DependencyProperty.Register("VisibilityChangedOnRight", typeof(Visibility), typeof(ExtendedGridSplitter));

        /// <summary>
        /// Identifies the dependency property that returns the ResizeDirection.
        /// </summary>
        public static readonly DependencyProperty EffectiveGridResizeDirectionProperty =
             DependencyProperty.Register("EffectiveGridResizeDirection", typeof(GridResizeDirection), typeof(ExtendedGridSplitter));

        /// <summary>
        /// RoutedCommand to collapse neighboring column to the right
        /// </summary>
        private static RoutedCommand collapseToRightCommand;

        /// <summary>
        /// RoutedCommand to collapse neighboring column to the left
        /// </summary>       
        private static RoutedCommand collapseToLeftCommand;

        /// <summary>
        /// RoutedCommand to collapse neighboring row to the bottom
        /// </summary>       
        private static RoutedCommand collapseToBottomCommand;

        /// <summary>
        /// RoutedCommand to collapse neighboring row to the top
        /// </summary>       
        private static RoutedCommand collapseToTopCommand;

        /// <summary>
        /// Indicates whether the splitter is at corner ie collapsed at one side against boundary/ Hence clicking splitter again should restore it to its original position
        /// </summary>
        private bool splitterAtCorner = false;
        #endregion Fields

        #region Properties (7) 

        /// <summary>
        /// Gets or sets a value that indicates the ExtendedGridSplitterAlignment of this ExtendedGridSplitter. This is a dependency property.
        /// </summary>        
        public GridSplitterAlignment ExtendedGridSplitterAlignment
        {
            get { return (GridSplitterAlignment)GetValue(ExtendedGridSplitterAlignmentProperty); }
            set { SetValue(ExtendedGridSplitterAlignmentProperty, value); }
        }

        /// <summary>
        /// Runs each time ExtendedGridSplitterAlignment changes and only ever touches rows. Top
        /// collapses the row above the splitter when the previous value was Top or Center. Center
        /// restores the saved heights when the previous value was Top. Every other combination only
        /// records the new value.
        /// </summary>
        private static void OnSplitterAlignmentPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Get the old value.
            GridSplitterAlignment oldValue = (GridSplitterAlignment)args.OldValue;

            // Get the new value.
            GridSplitterAlignment newValue = (GridSplitterAlignment)args.NewValue;

            // The property is registered on this type, so the owner passed in is always an
            // ExtendedGridSplitter.
            ExtendedGridSplitter extendedGridSpiltter = (ExtendedGridSplitter)obj;

            // The splitter must sit directly inside a Grid, because the neighbour rows are read
            // from and written to that Grid's RowDefinitions.
            Grid parent = extendedGridSpiltter.Parent as Grid;

            // The splitter's own row; the rows it collapses and restores are row - 1 and row + 1.
            int row = (int)(extendedGridSpiltter.GetValue(Grid.RowProperty));

            switch (newValue)
            {
                // Enable Row expansion and collapsing by setting row height to 0
                case GridSplitterAlignment.Top:
                    {
                        // The original heights are captured only once, while both saved lengths
                        // still hold their zero default. For example, a splitter in row 1 of a
                        // three-row grid with heights 2* and 1* saves 2* and 1*. A later alignment
                        // change does not overwrite them.
                        if ((extendedGridSpiltter.initialTopRowLength.Value == 0) && (extendedGridSpiltter.initialBottomRowLength.Value == 0))
                        {
                            // A row is needed on each side of the splitter. For a splitter in the
                            // first or last row nothing is saved or changed.
                            if (row > 0 && parent.RowDefinitions.Count > row + 1)
                            {
                                extendedGridSpiltter.initialTopRowLength = parent.RowDefinitions[row - 1].Height;
                                extendedGridSpiltter.initialBottomRowLength = parent.RowDefinitions[row + 1].Height;
                            }
                        }

                        if (oldValue == GridSplitterAlignment.Top || oldValue == GridSplitterAlignment.Center)
                        {
                            // Clearing this flag stops the Loaded handler from copying the
                            // current, collapsed heights over the saved originals if the splitter
                            // is loaded again while collapsed.
                            extendedGridSpiltter.isRowHeightUpdationRequired = false;

                            if (row > 0 && parent.RowDefinitions.Count > row + 1)
                            {
                                // The row above shrinks to zero pixels and the row below becomes
                                // 1*, so it takes all remaining space whatever its earlier unit
                                // was.
                                parent.RowDefinitions[row - 1].Height = new GridLength(0.0);
                                parent.RowDefinitions[row + 1].Height = new GridLength(1, GridUnitType.Star);
                            }

                            // Reports the hidden side through the visibility properties so that
                            // bindings on the splitter can react.
                            extendedGridSpiltter.VisibilityChangedOnTop = Visibility.Collapsed;
                            extendedGridSpiltter.VisibilityChangedOnBottom = Visibility.Visible;
                        }

                        break;
                    }
                case GridSplitterAlignment.Center:
                    {
                        // A Center value coming from any alignment other than Top leaves the rows
                        // as they are.
                        if (oldValue == GridSplitterAlignment.Top)
                        {
                            // This is required to restore height of row 0 and row 1.
                            extendedGridSpiltter.isRowHeightUpdationRequired = true;

                            if (row > 0 && parent.RowDefinitions.Count > row + 1)
                            {
                                // Puts back the heights captured the first time Top was applied,
                                // not the ones in topRow and bottomRow.
                                parent.RowDefinitions[row - 1].Height = extendedGridSpiltter.initialTopRowLength;
                                parent.RowDefinitions[row + 1].Height = extendedGridSpiltter.initialBottomRowLength;
                            }

                            extendedGridSpiltter.VisibilityChangedOnTop = Visibility.Visible;
                            extendedGridSpiltter.VisibilityChangedOnBottom = Visibility.Visible;
                        }

                        break;
                    }
                // Every other alignment value leaves the grid untouched.
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Gets and sets a value indicating whether the top row is visible or not.
        /// </summary>
        public Visibility VisibilityChangedOnTop
        {
            get { return (Visibility)GetValue(VisibilityChangedOnTopProperty); }
            set { SetValue(VisibilityChangedOnTopProperty, value); }
        }

        /// <summary>
        /// Gets and sets a value indicating whether the bottom row is visible or not.
        /// </summary>
        public Visibility VisibilityChangedOnBottom
        {
            get { return (Visibility)GetValue(VisibilityChangedOnBottomProperty); }
            set { SetValue(VisibilityChangedOnBottomProperty, value); }
        }

        /// <summary>
        /// Gets and sets a value indicating whether the left column is visible or not.
        /// </summary>
        public Visibility VisibilityChangedOnLeft
        {
            get { return (Visibility)GetValue(VisibilityChangedOnLeftProperty); }
            set { SetValue(VisibilityChangedOnLeftProperty, value); }
        }

        /// <summary>
        /// Gets and sets a value indicating whether the right column is visible or not.
        /// </summary>
        public Visibility VisibilityChangedOnRight
        {
            get { return (Visibility)GetValue(VisibilityChangedOnRightProperty); }
            set { SetValue(VisibilityChangedOnRightProperty, value); }
        }

        /// <summary>
        /// Gets and sets the effective resize direction of the splitter.
        /// </summary>
        public GridResizeDirection EffectiveGridResizeDirection
        {
            get { return (GridResizeDirection)GetValue(EffectiveGridResizeDirectionProperty); }
            set { SetValue(EffectiveGridResizeDirectionProperty, value); }
        }

        /// <summary>
        /// Gets and sets a value indicating whether the Grid spliter has arrows or not.
        /// </summary>
        public bool WithoutArrows
        {
            get { return (bool)GetValue(WithoutArrowsProperty); }
            set { SetValue(WithoutArrowsProperty, value); }
        }

        /// <summary>
        /// Gets a static command for collapsing the neighboring column to the right.
        /// </summary>
        public static RoutedCommand CollapseToRightCommand
        {
            // The four command fields are assigned once in the static constructor, so these
            // getters return the same instances for the life of the process.
            get { return collapseToRightCommand; }
        }

        /// <summary>
        /// Gets a static command for collapsing the neighboring column to the left.
        /// </summary>
        public static RoutedCommand CollapseToLeftCommand
        {
            get { return collapseToLeftCommand; }
        }

        /// <summary>
        /// Gets a static command for collapsing the neighboring row to the Bottom.
        /// </summary>
        public static RoutedCommand CollapseToBottomCommand
        {
            get { return collapseToBottomCommand; }
        }

        /// <summary>
        /// Gets a static command for collapsing the neighboring row to the top.
        /// </summary>
        public static RoutedCommand CollapseToTopCommand
        {
            get { return collapseToTopCommand; }
        }
        #endregion Properties

        #region Constructors (2) 

        /// <summary>
        /// Initializes static members of the ExtendedGridSplitter class.
        /// </summary>
        static ExtendedGridSplitter()
        {
            // Set inheritance for StyleKey ie implicit styles in Themes/Generic.xaml
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtendedGridSplitter), new FrameworkPropertyMetadata(typeof(ExtendedGridSplitter)));
            // Runs once per type, before any instance exists, so the class command bindings are in
            // place for every splitter.
            InitializeCommands();
        }

        /// <summary>
        /// RowHeights to save top and bottom rows which will be used to restore the height. As we have to make 
        /// the top height to zero to collapse and re-store it to its original size to expand.
        /// </summary>
        GridLength initialTopRowLength = new GridLength(0);
        /// <summary>
        /// Both start at zero pixels. OnSplitterAlignmentPropertyChanged treats zero in both as
        /// "not yet captured", and the Loaded handler fills them from topRow and bottomRow while
        /// isRowHeightUpdationRequired is true.
        /// </summary>
        GridLength initialBottomRowLength = new GridLength(0);

        /// <summary>
        /// RowHeights to save top and bottom rows which will be used to restore the height
        /// </summary>
        GridLength topRow = new System.Windows.GridLength(0);
        /// <summary>
        /// Refreshed from the grid on Loaded and on every drag step. The Top and Bottom collapse
        /// commands restore these values when toggling back.
        /// </summary>
        GridLength bottomRow = new System.Windows.GridLength(0);

        /// <summary>
        /// ColumnWidth to save left and right columns which will be used to restore the width
        /// </summary>
        GridLength leftColumn = new System.Windows.GridLength(0);
        /// <summary>
        /// Refreshed the same way as the row pair. The Left and Right collapse commands restore
        /// these values.
        /// </summary>
        GridLength rightColumn = new System.Windows.GridLength(0);

        /// <summary>
        /// Is used to identify whether row height updation is required.
        /// </summary>
        private bool isRowHeightUpdationRequired = true;

        /// <summary>
        /// Initializes a new instance of the ExtendedGridSplitter class.
        /// </summary>
        public ExtendedGridSplitter()
        {
            // Hooks Loaded and DragDelta on each instance. All capturing of widths, heights and
            // maximum sizes goes through these two handlers.
            Initialize();
        }
        #endregion Constructors

        #region Methods (13) 

        // Public Methods (1) 

        /// <summary>
        /// Initializes the Extended Grid Splitter control.
        /// </summary>
        public void Initialize()
        {
            // Needs the Loaded event to get and store left and right column widths.
            this.Loaded += new RoutedEventHandler(ExtendedGridSplitter_Loaded);

            // Needs this event to complete proper collapsing at corners.
            this.DragDelta += new DragDeltaEventHandler(ExtendedGridSplitter_DragDelta);
        }

        // Private Methods (12) 

        /// <summary>
        /// identifies and Retursn the visibility of left column.
        /// </summary>
        private Visibility GetVisibilityOfLeft()
        {
            // The left column counts as collapsed when its rendered width is exactly 0 or exactly
            // its MinWidth, so a column dragged down to its minimum also reports Collapsed. A
            // splitter in column 0 has no left neighbour and always reports Visible.
            Visibility returnVisibilityOfLeft = Visibility.Visible;
            Grid parent = this.Parent as Grid;
            int column = (int)(this.GetValue(Grid.ColumnProperty));

            if (column > 0)
            {
                // The exact double comparisons work because the layout clamps ActualWidth to
                // MinWidth, so a column dragged to its limit reports exactly that value.
                if (parent.ColumnDefinitions[column - 1].ActualWidth.Equals(0.0) || parent.ColumnDefinitions[column - 1].ActualWidth.Equals(parent.ColumnDefinitions[column - 1].MinWidth))
                {
                    returnVisibilityOfLeft = Visibility.Collapsed;
                }
            }

            return returnVisibilityOfLeft;
        }

        /// <summary>
        /// identifies and back the visibility of right column.
        /// </summary>
        private Visibility GetVisibilityOfRight()
        {
            // The right side counts as collapsed when the right column's width is 0 or equals its
            // MinWidth. It also counts as collapsed when the left column has reached the MaxWidth
            // that ManipulateMaxWidthOrHeightNextPrevSection gives it, which leaves the right
            // column only its minimum.
            Visibility returnVisibilityOfRight = Visibility.Visible;
            Grid parent = this.Parent as Grid;
            int column = (int)(this.GetValue(Grid.ColumnProperty));

            if (parent.ColumnDefinitions.Count > column + 1 && (parent.ColumnDefinitions[column + 1].ActualWidth.Equals(0.0) || parent.ColumnDefinitions[column + 1].ActualWidth.Equals(parent.ColumnDefinitions[column + 1].MinWidth) || (column > 0 && parent.ColumnDefinitions[column - 1].ActualWidth.Equals(parent.ColumnDefinitions[column - 1].MaxWidth))))
            {
                returnVisibilityOfRight = Visibility.Collapsed;
            }

            return returnVisibilityOfRight;
        }

        /// <summary>
        /// identifies and back the visibility of top row.
        /// </summary>
        private Visibility GetVisibilityOfTop()
        {
            // The row counterpart of GetVisibilityOfLeft: the row above reports Collapsed at
            // height 0 or at its MinHeight, and a splitter in row 0 always reports Visible.
            Visibility returnVisibilityOfTop = Visibility.Visible;
            Grid parent = this.Parent as Grid;
            int row = (int)(this.GetValue(Grid.RowProperty));

            if (row > 0)
            {
                if (parent.RowDefinitions[row - 1].ActualHeight.Equals(0.0) || parent.RowDefinitions[row - 1].ActualHeight.Equals(parent.RowDefinitions[row - 1].MinHeight))
                {
                    returnVisibilityOfTop = Visibility.Collapsed;
                }
            }

            return returnVisibilityOfTop;
        }

        /// <summary>
        /// identifies and back the visibility of bottom row.
        /// </summary>
        private Visibility GetVisibilityOfBottom()
        {
            // The row counterpart of GetVisibilityOfRight: the bottom counts as collapsed when the
            // row below is at 0 or its MinHeight, or when the row above has reached its MaxHeight.
            Visibility returnVisibilityOfBottom = Visibility.Visible;
            Grid parent = this.Parent as Grid;
            int row = (int)(this.GetValue(Grid.RowProperty));

            if (parent.RowDefinitions.Count > row + 1 && (parent.RowDefinitions[row + 1].ActualHeight.Equals(0.0) || parent.RowDefinitions[row + 1].ActualHeight.Equals(parent.RowDefinitions[row + 1].MinHeight) || (row > 0 && parent.RowDefinitions[row - 1].ActualHeight.Equals(parent.RowDefinitions[row - 1].MaxHeight))))
            {
                returnVisibilityOfBottom = Visibility.Collapsed;
            }

            return returnVisibilityOfBottom;
        }

        /// <summary>
        /// Sets static blindings for collapsing all directions via RoutedCommands
        /// </summary>
        private static void InitializeCommands()
        {
            // Each command is registered as a class binding, so when it is routed to any
            // ExtendedGridSplitter its handler runs with that splitter as the sender.
            collapseToRightCommand = new RoutedCommand("CollapseToRightCommand", typeof(ExtendedGridSplitter));
            CommandManager.RegisterClassCommandBinding(typeof(ExtendedGridSplitter), new CommandBinding(collapseToRightCommand, OnCollapseToRightCommand));

            collapseToLeftCommand = new RoutedCommand("CollapseToLeftCommand", typeof(ExtendedGridSplitter));
            CommandManager.RegisterClassCommandBinding(typeof(ExtendedGridSplitter), new CommandBinding(collapseToLeftCommand, OnCollapseToLeftCommand));

            collapseToBottomCommand = new RoutedCommand("CollapseToBottomCommand", typeof(ExtendedGridSplitter));
            CommandManager.RegisterClassCommandBinding(typeof(ExtendedGridSplitter), new CommandBinding(collapseToBottomCommand, OnCollapseToBottomCommand));

            collapseToTopCommand = new RoutedCommand("CollapseToTopCommand", typeof(ExtendedGridSplitter));
            CommandManager.RegisterClassCommandBinding(typeof(ExtendedGridSplitter), new CommandBinding(collapseToTopCommand, OnCollapseToTopCommand));
        }

        /// <summary>
        /// (i) Stores widths of left and right columns which will be used as reference to expand back to original size.
        /// (ii) "Do the necessary" sets the effctive resize direction, ManipulatingWidthOrHeightNextPrevSection et.al.
        /// </summary> 
        private void ExtendedGridSplitter_Loaded(object sender, RoutedEventArgs e)
        {
            // Must run first: both Manipulate methods branch on EffectiveGridResizeDirection. Auto
            // resolution reads ActualWidth and ActualHeight, which only hold real values once
            // layout has run, hence this is done in Loaded.
            EffectiveGridResizeDirection = this.GetEffectiveResizeDirection();
            // Snapshots the neighbour columns' widths or the neighbour rows' heights into
            // leftColumn/rightColumn or topRow/bottomRow.
            this.ManipulateWidthOrHeightNextPrevSection();
            // Caps the previous column or row by using the grid's laid-out size, so dragging
            // cannot push the next section below its minimum.
            this.ManipulateMaxWidthOrHeightNextPrevSection();

            // Skipped after an alignment collapse so that the zero height now in topRow does not
            // replace the saved original.
            if (this.isRowHeightUpdationRequired)
            {
                this.initialTopRowLength = topRow;
                this.initialBottomRowLength = bottomRow;
            }
        }

        /// <summary>
        /// On drag of splitter, it restores the widths of Left and right columns by relaying the properties.
        /// This will be usefull to expand back from collapsed positions after drag.
        /// </summary>
        private void ExtendedGridSplitter_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Re-snapshotting on every drag step means a later collapse command restores the size
            // the user last dragged to, not the size at load time.
            this.ManipulateWidthOrHeightNextPrevSection();

            // Only the pair of visibility properties for the splitter's direction is refreshed;
            // the other pair keeps its last value.
            if (EffectiveGridResizeDirection == GridResizeDirection.Columns)
            {
                VisibilityChangedOnLeft = this.GetVisibilityOfLeft();
                VisibilityChangedOnRight = this.GetVisibilityOfRight();
            }
            else
            {
                VisibilityChangedOnTop = this.GetVisibilityOfTop();
                VisibilityChangedOnBottom = this.GetVisibilityOfBottom();
            }
        }

        /// <summary>
        /// Rewritten from the base class GridSplitter. We need some calculations with respect to the current class.
        /// The base version has static method.
        /// </summary>
        private static void OnCollapseToTopCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Each call flips splitterAtCorner: the first call collapses, the next one restores.
            // The flag is shared by all four commands, so CollapseToBottom right after
            // CollapseToTop restores the saved heights instead of collapsing the bottom row.
            ExtendedGridSplitter splitter = (sender as ExtendedGridSplitter);

            splitter.splitterAtCorner = !(splitter.splitterAtCorner);

            Grid parent = splitter.Parent as Grid;
            // Since we know its vertical splitter, it will be in one row only.
            int row = (int)(splitter.GetValue(Grid.RowProperty));

            // Needs a row on each side; otherwise only the flag and the visibility properties
            // change.
            if (row > 0 && parent.RowDefinitions.Count > row + 1)
            {
                // Example with topRow 2* and bottomRow 1*. Collapsing makes the top row 0 because
                // it is the clicked side, and the bottom row becomes 1*. Restoring sets the rows
                // back to 2* and 1*.
                parent.RowDefinitions[row - 1].Height = GetRowHeight(splitter.splitterAtCorner, splitter.topRow, true);
                parent.RowDefinitions[row + 1].Height = GetRowHeight(splitter.splitterAtCorner, splitter.bottomRow, false);
            }

            // The visibility properties follow the toggled flag, not the measured sizes, so they
            // report the side this command hid.
            if (splitter.splitterAtCorner)
            {
                splitter.VisibilityChangedOnTop = Visibility.Collapsed;
                splitter.VisibilityChangedOnBottom = Visibility.Visible;
            }
            else
            {
                splitter.VisibilityChangedOnTop = Visibility.Visible;
                splitter.VisibilityChangedOnBottom = Visibility.Visible;
            }
        }

        /// <summary>
        /// Rewritten from the base class GridSplitter. We need some calculations with respect to the current class.
        /// The base version has static method.
        /// </summary>
        private static void OnCollapseToBottomCommand(object sender, RoutedEventArgs e)
        {
            // Mirrors OnCollapseToTopCommand with the roles swapped: on collapse the row below
            // gets zero and the row above gets 1*. On restore both rows get their saved heights.
            ExtendedGridSplitter splitter = (sender as ExtendedGridSplitter);

            splitter.splitterAtCorner = !(splitter.splitterAtCorner);

            Grid parent = splitter.Parent as Grid;
            // Since we know its vertical splitter, it will be in one row only.
            int row = (int)(splitter.GetValue(Grid.RowProperty));

            if (row > 0 && parent.RowDefinitions.Count > row + 1)
            {
                parent.RowDefinitions[row - 1].Height = GetRowHeight(splitter.splitterAtCorner, splitter.topRow, false);
                parent.RowDefinitions[row + 1].Height = GetRowHeight(splitter.splitterAtCorner, splitter.bottomRow, true);
            }

            if (splitter.splitterAtCorner)
            {
                splitter.VisibilityChangedOnBottom = Visibility.Collapsed;
                splitter.VisibilityChangedOnTop = Visibility.Visible;
            }
            else
            {
                splitter.VisibilityChangedOnTop = Visibility.Visible;
                splitter.VisibilityChangedOnBottom = Visibility.Visible;
            }
        }

        /// <summary>
        /// Rewritten from the base class GridSplitter. We need some calculations with respect to the current class.
        /// The base version has static method.
        /// </summary>
        private static void OnCollapseToLeftCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Column version of the same toggle: on collapse the left column gets zero and the
            // right column gets 1*. On restore leftColumn and rightColumn are written back.
            ExtendedGridSplitter splitter = (sender as ExtendedGridSplitter);

            splitter.splitterAtCorner = !(splitter.splitterAtCorner);

            Grid parent = splitter.Parent as Grid;
            // Since we know its vertical splitter, it will be in one column only.
            int column = (int)(splitter.GetValue(Grid.ColumnProperty));

            if (column > 0 && parent.ColumnDefinitions.Count > column + 1)
            {
                parent.ColumnDefinitions[column - 1].Width = GetColumnWidth(splitter.splitterAtCorner, splitter.leftColumn, true);
                parent.ColumnDefinitions[column + 1].Width = GetColumnWidth(splitter.splitterAtCorner, splitter.rightColumn, false);
            }

            if (splitter.splitterAtCorner)
            {
                splitter.VisibilityChangedOnLeft = Visibility.Collapsed;
                splitter.VisibilityChangedOnRight = Visibility.Visible;
            }
            else
            {
                splitter.VisibilityChangedOnLeft = Visibility.Visible;
                splitter.VisibilityChangedOnRight = Visibility.Visible;
            }
        }

        /// <summary>
        /// Collapses to right, on notification of key binding in xaml (Ctrl + Left) or on reception of CollapseToRightCommand programatically.
        /// </summary>
        private static void OnCollapseToRightCommand(object sender, RoutedEventArgs e)
        {
            // Mirrors OnCollapseToLeftCommand: on collapse the right column gets zero width and
            // the left column takes all remaining space as 1*.
            ExtendedGridSplitter splitter = (sender as ExtendedGridSplitter);

            splitter.splitterAtCorner = !(splitter.splitterAtCorner);

            Grid parent = splitter.Parent as Grid;

            // Since we know its vertical splitter, it will be in one column only
            int column = (int)(splitter.GetValue(Grid.ColumnProperty));

            if (column > 0 && parent.ColumnDefinitions.Count > column + 1)
            {
                parent.ColumnDefinitions[column - 1].Width = GetColumnWidth(splitter.splitterAtCorner, splitter.leftColumn, false);
                parent.ColumnDefinitions[column + 1].Width = GetColumnWidth(splitter.splitterAtCorner, splitter.rightColumn, true);
            }

            if (splitter.splitterAtCorner)
            {
                splitter.VisibilityChangedOnRight = Visibility.Collapsed;
                splitter.VisibilityChangedOnLeft = Visibility.Visible;
            }
            else
            {
                splitter.VisibilityChangedOnRight = Visibility.Visible;
                splitter.VisibilityChangedOnLeft = Visibility.Visible;
            }
        }

        /// <summary>
        /// Gets Row Height based on corner state.
        /// If atCorner == false, it restores previously stored height, else height will be 0 for visibility.
        /// </summary>
        private static GridLength GetRowHeight(bool atCorner, GridLength height, bool isClickOnSameRow)
        {
            // Three outcomes. Not at the corner: the saved height is returned. At the corner and
            // the clicked side: 0 pixels, the default here. At the corner and the other side: 1*,
            // so it fills the space freed.
            GridLength rowHeight = new GridLength(0);

            if (atCorner == false)
            {
                rowHeight = height;
            }
            else if (isClickOnSameRow == false)
            {
                rowHeight = new GridLength(1, GridUnitType.Star);
            }

            return rowHeight;
        }

        /// <summary>
        /// Gets column width based on corner state.
        /// If atCorner == false, it restores previously stored width, else width will be 0 for visibility.
        /// </summary>
        private static GridLength GetColumnWidth(bool atCorner, GridLength width, bool isClickOnSameRow)
        {
            // Same three outcomes as GetRowHeight, applied to column widths. The parameter name is
            // shared with the row version but marks the clicked column.
            GridLength splitterWidth = new GridLength(0);

            if (atCorner == false)
            {
                splitterWidth = width;
            }
            else if (isClickOnSameRow == false)
            {
                splitterWidth = new GridLength(1, GridUnitType.Star);
            }

            return splitterWidth;
        }

        /// <summary>
        /// Returns the effctive resize direction if GridSplitter has the default ResizeDirection property value, 
        /// otherwise returns the resize direction. 
        /// </summary>        
        private GridResizeDirection GetEffectiveResizeDirection()
        {
            // An explicit ResizeDirection always wins. With Auto, a splitter not stretched
            // horizontally resizes columns. A splitter stretched both ways resizes columns when it
            // is no wider than it is tall: for example, 5 wide by 300 tall gives Columns and 300
            // wide by 5 tall gives Rows.
            GridResizeDirection direction = this.ResizeDirection;
            if (direction != GridResizeDirection.Auto)
            {
                return direction;
            }

            if (this.HorizontalAlignment != HorizontalAlignment.Stretch)
            {
                return GridResizeDirection.Columns;
            }

            if (this.VerticalAlignment == VerticalAlignment.Stretch && this.ActualWidth <= this.ActualHeight)
            {
                return GridResizeDirection.Columns;
            }

            return GridResizeDirection.Rows;
        }

        /// <summary>
        /// Manipulates the next, previous grid columns or rows widths if ResizeDirection is to be calculated or Auto.
        /// This ensures that left and right columns would not overlap against boundaries.
        /// </summary>
        private void ManipulateMaxWidthOrHeightNextPrevSection()
        {
            // Sets the MaxWidth of the column before the splitter (or the MaxHeight of the row
            // above it). The limit is the grid's laid-out size minus the MinWidth of the right
            // neighbour and of outer columns, minus half the splitter. This keeps the next section
            // from being squeezed below its minimum.
            int column = (int)(this.GetValue(Grid.ColumnProperty));
            int row = (int)(this.GetValue(Grid.RowProperty));
            Grid parent = this.Parent as Grid;

            // When the grid reports zero for both its width and its height, no limit is written.
            if (parent.ActualWidth != 0.0 || parent.ActualHeight != 0.0)
            {
                // The column branch needs a column on each side of the splitter.
                if (EffectiveGridResizeDirection == GridResizeDirection.Columns && column > 0 && parent.ColumnDefinitions.Count > column + 1)
                {
                    double totalWidth = parent.ActualWidth;

                    // Decreasing the minwidth of columns other than the left and right columns that would be effected by this usage.
                    for (int counter = 0; counter <= column - 2; counter++)
                    {
                        totalWidth = totalWidth - parent.ColumnDefinitions[counter].MinWidth;
                    }

                    for (int counter = column + 2; counter < parent.ColumnDefinitions.Count; counter++)
                    {
                        totalWidth = totalWidth - parent.ColumnDefinitions[counter].MinWidth;
                    }

                    // Worked example: an 800-pixel grid with columns [*, 5, *], the splitter in
                    // column 1 and the right column's MinWidth at 100. The loops subtract nothing,
                    // so totalWidth is 700 and the left column's MaxWidth becomes 697.5.
                    totalWidth = totalWidth - parent.ColumnDefinitions[column + 1].MinWidth;

                    // With WithoutArrows set, one extra pixel is held back, which gives 696.5 in
                    // the example above.
                    if (WithoutArrows == false)
                    {
                        parent.ColumnDefinitions[column - 1].MaxWidth = totalWidth - (this.ActualWidth / 2);
                    }
                    else
                    {
                        parent.ColumnDefinitions[column - 1].MaxWidth = totalWidth - ((this.ActualWidth / 2.0) + 1);
                    }
                }
                else
                {
                    if (row > 0 && parent.RowDefinitions.Count > row + 1)
                    {
                        double totalHeight = parent.ActualHeight;

                        for (int counter = 0; counter <= row - 2; counter++)
                        {
                            totalHeight = totalHeight - parent.RowDefinitions[counter].MinHeight;
                        }

                        for (int counter = row + 2; counter < parent.RowDefinitions.Count; counter++)
                        {
                            totalHeight = totalHeight - parent.RowDefinitions[counter].MinHeight;
                        }

                        totalHeight = totalHeight - parent.RowDefinitions[row + 1].MinHeight;

                        // Same arithmetic for rows, for example 600 - 50 - 2.5 = 547.5 for a
                        // 5-pixel splitter and a lower row whose MinHeight is 50. Rows have no
                        // WithoutArrows adjustment.
                        parent.RowDefinitions[row - 1].MaxHeight = totalHeight - (this.ActualHeight / 2);
                    }
                }
            }
        }

        /// <summary>
        /// Decides upon and manipulates the next, previous grid columns or rows widths if ResizeDirection is to be calculated or Auto.
        /// </summary>
        private void ManipulateWidthOrHeightNextPrevSection()
        {
            // Copies the declared Width or Height, not the rendered size, so a star or pixel
            // length is saved with its unit and restored with that unit by the collapse commands.
            int column = (int)(this.GetValue(Grid.ColumnProperty));
            int row = (int)(this.GetValue(Grid.RowProperty));
            Grid parent = this.Parent as Grid;

            // Nothing is captured when the grid reports zero for both its width and its height;
            // the previous snapshot is kept.
            if (parent.ActualWidth != 0.0 || parent.ActualHeight != 0.0)
            {
                if (EffectiveGridResizeDirection == GridResizeDirection.Columns && column > 0 && parent.ColumnDefinitions.Count > column + 1)
                {
                    leftColumn = parent.ColumnDefinitions[column - 1].Width;
                    if (parent.ColumnDefinitions.Count > column + 1)
                    {
                        rightColumn = parent.ColumnDefinitions[column + 1].Width;
                    }
                }
                else
                {
                    if (row > 0 && parent.RowDefinitions.Count > row + 1)
                    {
                        topRow = parent.RowDefinitions[row - 1].Height;

                        if (parent.RowDefinitions.Count > row + 1)
                        {
                            bottomRow = parent.RowDefinitions[row + 1].Height;
                        }
                    }
                }
            }
        }
        #endregion Methods (13) 
    }
}
