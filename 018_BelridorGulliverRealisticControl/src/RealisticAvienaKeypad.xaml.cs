/*
 * Lays out a wall keypad to match its model appearance. When the appearance changes, each radio
 * button in the button grid is shown or hidden, styled as a plain button or a rocker, and may be
 * stretched over two rows. Outside thumbnail view, each visible button is also tagged with a
 * component number taken from the view model's sorted button list. The faceplate is then sized by
 * its style, and outside thumbnail view the first visible button is selected. A rocker moves from
 * centre to up, then alternates between up and down, and its tag moves between a base number and
 * that number plus one. Each selection publishes the chosen button's tag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticAvienaKeypad : RealisticProgrammableDevice
    {
        /// <summary>
        /// Faceplate side lengths used by SetHeightAndWidth, which pairs them into a height and a
        /// width for LayoutRoot according to the faceplate style.
        /// </summary>
        internal const int DimensionsForSquareFacePlate = 290;
        internal const int DimensionsForRectangleFacePlate = 470;

        /// <summary>
        /// Changing the appearance runs ModelAppearanceTypeChanged, which rebuilds the whole button
        /// layout; like any dependency property callback, it runs only when the new value differs
        /// from the old one.
        /// </summary>
        public static readonly DependencyProperty ModelAppearanceTypeProperty =
            DependencyProperty.Register(nameof(ModelAppearanceType),
                typeof(ModelAppearanceType.AvienaKeypad),
                typeof(RealisticAvienaKeypad),
                new FrameworkPropertyMetadata(default(Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.AvienaKeypad), FrameworkPropertyMetadataOptions.AffectsRender, ModelAppearanceTypeChanged));

        /// <summary>
        /// Keys of the two styles declared in this control's XAML resources; both are based on a
        /// style that attaches Aviena_ToggleButton_Click, so restyling a button keeps its clicks
        /// routed to that handler.
        /// </summary>
        private const string ToggleButtonNeutralStyle = "Aviena_ToggleButtonNeutralStyle";
        private const string NormalButtonStyle = "Aviena_NormalButtonStyle";
        /// <summary>
        /// Snapshot of the radio buttons in ButtonContainerGrid, taken once in the constructor; the
        /// list made by ToList is a copy and does not follow children added later.
        /// </summary>
        internal readonly ReadOnlyCollection<RadioButton> ChildButtons;

        public RealisticAvienaKeypad()
        {
            // Initialize component.
            InitializeComponent();
            this.ChildButtons = ButtonContainerGrid.Children.OfType<RadioButton>().ToList().AsReadOnly();
        }

        public ModelAppearanceType.AvienaKeypad ModelAppearanceType
        {
            get
            {
                return (ModelAppearanceType.AvienaKeypad)GetValue(ModelAppearanceTypeProperty);
            }
            set
            {
                SetValue(ModelAppearanceTypeProperty, value);
            }
        }

        /// <summary>
        /// Changes the toggle button position and fire click event.
        /// </summary>
        /// <param name="toggleButtonPosition">The toggle button position.</param>
        /// <param name="updateComponentNumber">if set to <c>true</c> [update component number].</param>
        public void ChangeToggleButtonPositionAndFireClickEvent(ToggleButtonPosition toggleButtonPosition, bool updateComponentNumber = true)
        {
            // WPF checks a radio button before raising its Click event, so from the click handler
            // this finds the button just clicked; if no button is checked, nothing changes and
            // nothing is published.
            var radioButton = ChildButtons.FirstOrDefault(rb => rb.IsChecked.GetValueOrDefault());

            if (radioButton == null)
            {
                return;
            }

            // A rocker carries two component numbers: its tag holds the base number while centred
            // or up, and the base plus one while down. For example, tag "7" set Down becomes "8",
            // and Up returns it to "7".
            if (updateComponentNumber)
            {
                switch (toggleButtonPosition)
                {
                    case ToggleButtonPosition.Up:
                        UpdateComponentNumber(radioButton, -1);
                        break;
                    case ToggleButtonPosition.Down:
                        UpdateComponentNumber(radioButton, 1);
                        break;
                    default:
                        break;
                }
            }

            // Content records the rocker position, which the click handler reads to choose the
            // next one; the tag is published after any update, so it gives the number for the new
            // position.
            radioButton.Content = toggleButtonPosition;
            radioButton.IsChecked = true;
            PublishButtonClickEvent(radioButton.Tag as string);
        }

        private static void ModelAppearanceTypeChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            var realisticAvienaKeypad = depObj as RealisticAvienaKeypad;
            var modelAppearanceType = (ModelAppearanceType.AvienaKeypad)e.NewValue;
            var oldModelAppearanceType = (ModelAppearanceType.AvienaKeypad)e.OldValue;
            // Order matters: tags are assigned here before SelectFirstButton publishes one, and
            // the two-row span from the previous appearance is also undone in this call.
            SetButtonVisibilityAndNumber(realisticAvienaKeypad, oldModelAppearanceType, modelAppearanceType);
            SetHeightAndWidth(realisticAvienaKeypad, modelAppearanceType);

            // Thumbnail views get no tags and no selection, so nothing is published for them.
            if (!realisticAvienaKeypad.IsThumbnailView)
            {
                SelectFirstButton(realisticAvienaKeypad);
            }
        }

        private static void SetButtonVisibilityAndNumber(RealisticAvienaKeypad realisticAvienaKeypad,
                                                         ModelAppearanceType.AvienaKeypad oldAppearance,
                                                         ModelAppearanceType.AvienaKeypad newAppearance)
        {
            // gridData is indexed [row, column], and its two dimensions decide which buttons of
            // the container grid stay visible.
            AvienaButtonType[,] gridData = AvienaVisualInfo.GetButtonGridData(newAppearance);
            int newRowGridSpanColIndex = AvienaVisualInfo.GetRowSpanColumnIndex(newAppearance);
            // The old span column is needed to undo the two-row span it gave its button; a
            // negative index matches no grid column, so then no span is set or cleared.
            int oldRowGridSpanColIndex = AvienaVisualInfo.GetRowSpanColumnIndex(oldAppearance);
            const int RowGridSpan = 2;
            uint[] componentNumbers = GetButtonComponentNumbersFromModelInfo(realisticAvienaKeypad);

            foreach (var button in realisticAvienaKeypad.ChildButtons)
            {
                int row = Grid.GetRow(button);
                int col = Grid.GetColumn(button);

                // Cleared before the new layout is applied, so a button that spanned two rows in
                // the previous model goes back to a single row.
                if (col == oldRowGridSpanColIndex)
                {
                    button.ClearValue(Grid.RowSpanProperty);
                }

                // Position comes from each button's attached Grid.Row and Grid.Column; a button
                // outside the model's rows or columns is hidden.
                if (row >= gridData.GetLength(0) || col >= gridData.GetLength(1))
                {
                    HideButton(button);
                }
                else
                {
                    // In the span column, only the row 0 button is kept and stretched over two
                    // rows. The button below it is hidden and gets no style or number, which is
                    // why SetComponentNumber lowers the index for later columns.
                    if (newRowGridSpanColIndex == col)
                    {
                        if (row != 0)
                        {
                            HideButton(button);
                            continue;
                        }

                        Grid.SetRowSpan(button, RowGridSpan);
                    }

                    InitializeButton(button, gridData[row, col], realisticAvienaKeypad.Resources);

                    if (!realisticAvienaKeypad.IsThumbnailView)
                    {
                        SetComponentNumber(button, gridData.GetLength(0), row, col, componentNumbers, newRowGridSpanColIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Makes the first visible button the selected component. Because InitializeButton has just
        /// run, a rocker here is centred; that branch uses the Up path of
        /// ChangeToggleButtonPositionAndFireClickEvent without changing any tag, and that method
        /// acts on whichever button is checked. A plain button just publishes its own tag.
        /// </summary>
        private static void SelectFirstButton(RealisticAvienaKeypad realisticAvienaKeypad)
        {
            var firstVisibleButton = realisticAvienaKeypad.ChildButtons.FirstOrDefault(button => button.Visibility == Visibility.Visible);

            if (firstVisibleButton == null)
            {
                return;
            }

            realisticAvienaKeypad.SelectedComponent = firstVisibleButton;

            if (firstVisibleButton.Content != null)
            {
                // Select Toggle button up or down.
                realisticAvienaKeypad.ChangeToggleButtonPositionAndFireClickEvent(ToggleButtonPosition.Up, false);
            }
            else
            {
                realisticAvienaKeypad.PublishButtonClickEvent(firstVisibleButton.Tag as string);
            }
        }

        /// <summary>
        /// Shows the button and resets its content. Rockers start at Center and plain buttons get
        /// null content, which is how the rest of the code tells the two kinds apart.
        /// </summary>
        private static void InitializeButton(RadioButton button, AvienaButtonType buttonType, ResourceDictionary resourceDictionary)
        {
            button.Visibility = Visibility.Visible;

            if (buttonType == AvienaButtonType.ToggleButton)
            {
                button.Style = resourceDictionary[ToggleButtonNeutralStyle] as Style;
                button.Content = ToggleButtonPosition.Center;
            }
            else
            {
                button.Content = null;
                button.Style = resourceDictionary[NormalButtonStyle] as Style;
            }
        }

        private static void HideButton(RadioButton button)
        {
            // Clearing the content keeps a hidden former rocker out of ResetAllToggleButtons.
            button.Content = null;
            button.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Example with two rows and span column 1: the button at row 1, column 2 gets index 1 + 2
        /// * 2 = 5, which becomes 4 because column 1 holds only one button. With componentNumbers
        /// {10, 11, 12, 13, 14, 15}, its tag is "14".
        /// </summary>
        private static void SetComponentNumber(RadioButton button, int rowLength, int rowIndex, int colIndex, uint[] componentNumbers, int rowGridSpanCol)
        {
            // Algorithm for default component number
            // Each column corresponds to one integrated phone jack circuit number
            // And each row correpsonds to a virtual phone jack (VPJ)
            // ButtonIndex = rowIndex + ColumnLength * colIndex
            int index = rowIndex + rowLength * colIndex;

            // While setting row span for a button, the row index and hence the button index will not be as expected
            // Hence index is decremented by 1 if the column comes after span column
            if (rowGridSpanCol >= 0 && colIndex > rowGridSpanCol)
            {
                index--;
            }

            button.Tag = componentNumbers[index].ToString();
        }

        /// <summary>
        /// Returns the view model's component numbers in ascending order, leaving out buttons whose
        /// first position is of the AvienaMercury physical type. Without a
        /// ControlStationDeviceModelView data context, it returns an empty array.
        /// </summary>
        private static uint[] GetButtonComponentNumbersFromModelInfo(RealisticAvienaKeypad realisticAvienaKeypad)
        {
            if (realisticAvienaKeypad.DataContext is ControlStationDeviceModelView viewModel)
            {
                return viewModel.ModelInfo.ButtonInfoList
                                          .Where(info => info.ButtonPositionInfoList[0].PhysicalButtonType != PhysicalButtonType.AvienaMercury)
                                          .Select(info => info.ComponentNumber)
                                          .Order()
                                          .ToArray();
            }

            return System.Array.Empty<uint>();
        }

        private static void SetHeightAndWidth(RealisticAvienaKeypad realisticAvienaKeypad, ModelAppearanceType.AvienaKeypad newAppearance)
        {
            int height, width;

            // The square style gives 290 high by 470 wide, the rectangle style the reverse, and
            // any other style a 290 by 290 square.
            switch (AvienaVisualInfo.GetVintageFacePlateStyle(newAppearance))
            {
                case AvienaFacePlateStyle.Square:
                    height = DimensionsForSquareFacePlate;
                    width = DimensionsForRectangleFacePlate;
                    break;
                case AvienaFacePlateStyle.Rectangle:
                    height = DimensionsForRectangleFacePlate;
                    width = DimensionsForSquareFacePlate;
                    break;
                default:
                    height = width = DimensionsForSquareFacePlate;
                    break;
            }

            realisticAvienaKeypad.LayoutRoot.Height = height;
            realisticAvienaKeypad.LayoutRoot.Width = width;
        }

        // May be style setters not support tunneling commands? Hence use style code
        private void Aviena_ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            // A centred rocker is set Up with its base number after every other rocker is
            // re-centred. A rocker that is up or down flips, and its tag shifts by one. A plain
            // button re-centres all rockers and then goes through DeviceButton_Selected.
            if (sender is RadioButton senderButton)
            {
                if (senderButton.Content is ToggleButtonPosition tbp)
                {
                    if (tbp == ToggleButtonPosition.Center)
                    {
                        ResetAllToggleButtons();
                        ChangeToggleButtonPositionAndFireClickEvent(ToggleButtonPosition.Up, false);
                    }
                    else
                    {
                        var tbp2 = tbp == ToggleButtonPosition.Up ? ToggleButtonPosition.Down : ToggleButtonPosition.Up;
                        ChangeToggleButtonPositionAndFireClickEvent(tbp2);
                    }
                }
                else
                {
                    ResetAllToggleButtons();
                    DeviceButton_Selected(sender, e);
                }
            }
        }

        private void ResetAllToggleButtons()
        {
            // Only rockers away from centre are reset. A Down rocker first has its tag lowered by
            // one, so every centred rocker holds its base number again.
            var allToggleButtons = ChildButtons.Where(b => b.Content is ToggleButtonPosition tbp && tbp != ToggleButtonPosition.Center);
            foreach (var toggleButton in allToggleButtons)
            {
                if ((ToggleButtonPosition)toggleButton.Content == ToggleButtonPosition.Down)
                {
                    UpdateComponentNumber(toggleButton, -1);
                }
                toggleButton.Content = ToggleButtonPosition.Center;
            }
        }

        private static void UpdateComponentNumber(RadioButton radioButton, int updateBy)
        {
            if (uint.TryParse(radioButton.Tag as string, out var componentNumber))
            {
                // A uint plus an int is computed as a long, so adding -1 or 1 cannot wrap around;
                // a tag that does not parse as a uint is left unchanged.
                long newComponentNumber = componentNumber + updateBy;
                radioButton.Tag = newComponentNumber.ToString();
            }
        }
    }
}
