/*
 * Builds one horizontal section of a one-line page from columns of cells and keeps its layout
 * numbers in step as columns arrive. AddColumns can first even out row heights across a column
 * group. Each added column then widens the section and may raise the device insertion factor and
 * section height, which are shared state carried from one column to the next and never lowered
 * there. SetContainers and GetOneLinemyRoomTypicalItems group runs of columns into device-group
 * frames and multiplied-area frames, and each kind pushes the section height, insertion factor and
 * reference offset down by a margin. UpdateContainerPoints and UpdateMultiplierContainerBounds
 * turn those groups into physical frame bounds measured from a total page height.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    using Device = OneLineDevice;
    /// <summary>
    /// Represents a section on a page of the onelineview
    /// </summary>
    public class PageSection
    {
        #region constructors
        public PageSection(PageSizeType pageSizeType)
        {
            // Grid column indexes are collected in a local group and exposed read-only through
            // ColumnIndexesFromGrid.
            columnIndexesFromGrid = new Group(GroupType.Local);
            columns = new List<Column>();
            this.pageSizeType = pageSizeType;
            onelineDeviceGroupContainers = new Dictionary<int, DeviceGroupLevelContainer>();
            onelineItemsGroupContainer = new List<AreaLevelContainer>();
            RowsHeightList = new ConcurrentDictionary<int, double>();
        }

        public PageSection(PageSizeType pageSizeType, Page page) : this(pageSizeType)
        {
            Page = page;
        }
        #endregion

        #region fields

        private IGroup columnIndexesFromGrid;
        private int indexOfLastUsedColumn;
        private int rowStartIndex;
        /// <summary>
        /// Row used as the device row when a column's device is looked up; it stays 7 until
        /// SetRowIndexes changes it, and it also bounds the rows that UpdateColumnGroupHeight evens
        /// out.
        /// </summary>
        private int rowEndIndex = 7;
        protected List<Column> columns;
        private double sectionHeight;
        private double sectionWidth;
        /// <summary>
        /// Returned by MaxColumnsInPage for every page size except D.
        /// </summary>
        private int maxColumnsInPage = 3;
        private double deviceInsertionFactor;
        private double deviceReferenceOffsetFactor;
        private PageSizeType pageSizeType;
        private double deviceRowInsertionFactorY;
        private const double defaultDeviceInsertionFactor = 1.0;
        /// <summary>
        /// Remembers the MaxY of the last device found at RowEndIndex, so later multi-row columns
        /// without a device there still line up with it.
        /// </summary>
        private double oldDeviceInsertionFactor;
        /// <summary>
        /// Scratch value shared between calls to UpdateDeviceInsertionPoint; it holds the
        /// assigned-items height of the column being processed.
        /// </summary>
        private double ColumnHeight;
        /// <summary>
        /// Largest absolute MinY of devices seen so far at RowEndIndex in multi-row columns; it
        /// only grows.
        /// </summary>
        private double maximumMinYOfDevice;
        //The below parameter will be used for adding a gap between cells and references text.
        private const double referenceMargin = 1.2;
        /// <summary>
        /// Device-group frames keyed by the order SetContainers found them (0, 1, 2 ...), not by
        /// container id.
        /// </summary>
        private Dictionary<int, DeviceGroupLevelContainer> onelineDeviceGroupContainers;
        /// <summary>
        /// Area frames for room typicals whose multiplier is above 1; GetOneLinemyRoomTypicalItems
        /// reuses an existing entry with the same AreaId instead of adding another.
        /// </summary>
        private List<AreaLevelContainer> onelineItemsGroupContainer;

        public ConcurrentDictionary<int, double> RowsHeightList;
        #endregion

        #region properties
        /// <summary>
        /// A new read-only wrapper is built on each access, but it views the live dictionary, so
        /// later AddContainer calls show through it.
        /// </summary>
        public ReadOnlyDictionary<int, DeviceGroupLevelContainer> OnelineDeviceGroupContainers =>
            new ReadOnlyDictionary<int, DeviceGroupLevelContainer>(onelineDeviceGroupContainers);

        public ReadOnlyCollection<AreaLevelContainer> OnelineItemsGroupContainer =>
            onelineItemsGroupContainer.AsReadOnly();

        /// <summary>
        /// Gets the page.
        /// </summary>
        /// <value>The page.</value>
        public Page Page { get; set; }

        /// <summary>
        /// Collection of column for making section
        /// </summary>
        public ReadOnlyCollection<Column> Columns => columns.AsReadOnly();

        /// <summary>
        /// Represents the factor on which device will be placed.
        /// E.g. InsertionPoint.Y + DeviceInsertionFactor
        /// </summary>
        public double DeviceInsertionFactor
        {
            get => deviceInsertionFactor;
            protected set => deviceInsertionFactor = value;
        }

        /// <summary>
        /// Represents the factor on which device will be placed.
        /// E.g. InsertionPoint.Y - DeviceReferenceOffsetFactor
        /// </summary>
        public double DeviceReferenceOffsetFactor
        {
            get => deviceReferenceOffsetFactor;
            private set => deviceReferenceOffsetFactor = value;
        }

        /// <summary>
        /// Collection of column indexes of grid on which column is made
        /// E.g. if 2 columns are made on grid then column indexes can be 0,1 or 4,8 etc.
        /// </summary>
        public ReadOnlyCollection<int> ColumnIndexesFromGrid => columnIndexesFromGrid.AssociatedGroupItems;

        /// <summary>
        /// Returns last used column index
        /// </summary>
        public int IndexOfLastUsedColumn => indexOfLastUsedColumn;

        /// <summary>
        /// Gets or sets the height of the section
        /// </summary>
        public double SectionHeight
        {
            get => sectionHeight;
            set
            {
                sectionHeight = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of the section as per columns in column collection
        /// </summary>
        /// <value>The width of the section.</value>
        public double SectionWidth
        {
            get => sectionWidth;
            set => sectionWidth = value;
        }

        /// <summary>
        /// first Row number of section
        /// </summary>
        public int RowStartIndex 
        {
            get => rowStartIndex;
        }

        /// <summary>
        /// last row number of section
        /// </summary>
        public int RowEndIndex
        {
            get => rowEndIndex;
        }

        /// <summary>
        /// Gets the max columns in page used for Loose Rendering.
        /// In case of D, it returns the number of columns in the section.
        /// For other sizes, it returns the default maximum number of columns in page.
        /// </summary>
        public int MaxColumnsInPage
        {
            get
            {
                // On D pages the limit is the section's own column count, so it changes as columns
                // are added.
                if (this.pageSizeType == PageSizeType.D)
                {
                    return Columns.Count;
                }
                return maxColumnsInPage;
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// Adds index of column from grid on which this column is made
        /// </summary>
        /// <param name="column">column</param>
        public void AddColumnIndexFromGrid(int column)
        {
            columnIndexesFromGrid.AddAssociatedGroupItem(column);
        }

        /// <summary>
        /// Sets the index of the last used column
        /// </summary>
        /// <param name="index">column index</param>
        public void SetIndexOfLastUsedColumn(int index)
        {
            indexOfLastUsedColumn = index;
        }

        public void AddItemsGroupContainer(AreaLevelContainer pageArea)
        {
            onelineItemsGroupContainer.Add(pageArea);
        }
        /// <summary>
        /// set start and end indexes of rows in grid
        /// </summary>
        /// <param name="startIndex">start index</param>
        /// <param name="endIndex">end index</param>
        public void SetRowIndexes(int startIndex, int endIndex)
        {
            rowStartIndex = startIndex;
            rowEndIndex = endIndex;
        }

        /// <summary>
        /// Determines whether [is width available] [the specified required width].
        /// </summary>
        /// <param name="requiredWidth">The required width.</param>
        /// <returns>
        /// 	<c>true</c> if [is width available] [the specified required width]; otherwise, <c>false</c>.
        /// </returns>
        public bool CanSectionAccommodateColumn(double requiredWidth)
        {
            bool canAccommodateColumn = true;
            // Reaching the maximum exactly is still allowed; only going past it rejects the
            // column. E.g. a width of 20 plus 5 fits a maximum of 25.
            if (sectionWidth + requiredWidth > OneLineDrawingConstants.MaximumSectionWidth)
            {
                canAccommodateColumn = false;
            }
            return canAccommodateColumn;
        }

        public void AddColumns(List<Column> columnsGroup, bool isColumnHeightUpdateRequired)
        {
            // Row heights are evened out before any column is added, because AddColumn derives the
            // insertion factor and section height from those heights.
            if (isColumnHeightUpdateRequired)
            {
                UpdateColumnGroupHeight(columnsGroup);
            }

            foreach (var column in columnsGroup)
            {
                AddColumn(column);
            }


        }

        public void AddContainer(int groupKey,DeviceGroupLevelContainer oneLinePanelContainer)
        {
            // Indexer assignment, so a repeated key replaces the earlier container instead of
            // throwing.
            onelineDeviceGroupContainers[groupKey] = oneLinePanelContainer;
        }

        internal void GetOneLinemyRoomTypicalItems()
        {
            foreach (var column in Columns)
            {
                IOneLineRoomTypicalItem myRoomTypical = null;
                OneLineItemDecorator decorator = null;
                // Rows are scanned bottom-up, so the lowest row holding a room typical decides the
                // column's area.
                for (int i = column.RowCount - 1; i >= 0; i--)
                {
                    decorator = column.GetFirstOrDefaultOneLineItem(i, OneLineItemType.AssignedItem);
                    if (decorator is not null && decorator.ObjToDecorate is IOneLineRoomTypicalItem)
                    {
                        myRoomTypical = decorator.GetObjectToDecorateOfType<IOneLineRoomTypicalItem>();
                        break;
                    }
                }

                // Only multiplied areas get a frame; a multiplier of 1, or a column without a room
                // typical, is skipped.
                if (myRoomTypical is not null && myRoomTypical.AreaMultiplier > 1)
                {
                    // The local has the same name as the field, so the field is reached through
                    // this.
                    AreaLevelContainer onelineItemsGroupContainer = this.onelineItemsGroupContainer.FirstOrDefault(item => item.AreaId == myRoomTypical.AreaId);

                    if (onelineItemsGroupContainer != null)
                    {
                        // An existing frame for the same AreaId collects this column and the
                        // device-less columns after it.
                        onelineItemsGroupContainer.AddColumns(GetAllConnectedColumns(column));
                    }
                    else
                    {
                        this.onelineItemsGroupContainer.Add(CreateAreaLevelContainer(myRoomTypical, GetAllConnectedColumns(column)));
                    }
                }
            }

            foreach (var containers in OnelineItemsGroupContainer)
            {
                // Backslashes in the label are doubled before the header text is built and
                // measured.
                var areaLabel = containers.ContainerLabel.Replace("\\", "\\\\");
                var replaceText = VisualIdManager.GetManager().GetString(I18NStringKey.VID28125_x_multiplier, containers.AreaMultiplier);
                var text = string.Format("{0} {1}", areaLabel, replaceText);
                // The header text wraps within the summed column widths less a quarter column
                // margin, so its measured height grows with the number of lines.
                var width = containers.Columns.Sum(column => column.Width) - (OneLineDrawingConstants.MarginBetweenColumns / 4);
                double ContainerHeaderHeight = DxfDrawFactory.GetInstance().GetBoundsOfText(text, PageProperties.DefaultFont, double.NaN, width).Height;
                containers.SetAreaHeight(ContainerHeaderHeight);
            }
            // The section grows by the tallest header, or by 0 when there are no area frames.
            UpdateSectionHeightForSectionContainer(GetMaxHeightOfMultiplierHeaderText());
        }

        private AreaLevelContainer CreateAreaLevelContainer(IOneLineRoomTypicalItem myRoomTypical, IEnumerable<Column> columns)
        {
            return new AreaLevelContainer(myRoomTypical.AreaId, myRoomTypical.AreaLabel, myRoomTypical.AreaMultiplier, myRoomTypical.LinkTypes, columns);
        }

        public double GetMaxHeightOfMultiplierHeaderText()
        {
            double ContainerHeaderTextHeight = 0.0;
            // Returns zero when there are no area frames, since Max throws on an empty sequence.
            if (this.OnelineItemsGroupContainer.Any())
            {
                ContainerHeaderTextHeight = this.OnelineItemsGroupContainer.Max(area => area.Height);
            }

            return ContainerHeaderTextHeight;
        }

        public void SetContainers()
        {
            Device device = null;
            OneLineItemDecorator decorator = null;
            // Container id of the previous device column; 0 means the previous device was not in a
            // container.
            uint oneLineGroupId = 0;
            DeviceGroupLevelContainer dGroupContainer = null;
            int count = 0;
            foreach (var column in Columns)
            {
                // Only the item in the device row decides grouping. A column without one is
                // covered by GetAllConnectedColumns of an earlier device column and leaves
                // oneLineGroupId unchanged.
                decorator = column.GetFirstOrDefaultOneLineItem(OneLineDrawingConstants.DeviceRowIndex, OneLineItemType.AssignedItem);
                if (decorator is not null)
                {
                    device = decorator.GetObjectToDecorateOfType<IOneLineDevice>() as Device;
                    if (device is not null && device.OneLineItemContainerData is not null && device.OneLineItemContainerData.IsPartOfContainer)
                    {
                        // A new frame starts whenever the id differs from the previous device's,
                        // so the same id appearing again after another device gives a second
                        // frame.
                        if (device.OneLineItemContainerData.ContainerId != oneLineGroupId)
                        {
                            dGroupContainer = new DeviceGroupLevelContainer(device.OneLineItemContainerData.ContainerId, device.OneLineItemContainerData.Label);
                            dGroupContainer.AddColumns(GetAllConnectedColumns(column));

                            // count is the next sequential key; the else branch relies on count -
                            // 1 being the frame created most recently.
                            AddContainer(count++, dGroupContainer);
                        }
                        else
                        {
                            // Consecutive devices of the same container extend the last frame.
                            OnelineDeviceGroupContainers[count - 1].AddColumns(GetAllConnectedColumns(column));
                        }
                        oneLineGroupId = device.OneLineItemContainerData.ContainerId;
                    }
                    else
                    {
                        oneLineGroupId = 0;
                    }
                }
            }

            if (OnelineDeviceGroupContainers.Any())
            {
                UpdateSectionHeightForDeviceContainer();
            }
        }

        private void UpdateSectionHeightForDeviceContainer()
        {
            foreach (DeviceGroupLevelContainer container in OnelineDeviceGroupContainers.Values)
            {
                // Starts at 0, so a frame whose devices all have a negative MaxY leaves it at 0.
                double maximumBoundMaxYLocal = 0.0;
                foreach (Column column in container.Columns)
                {
                    OneLineItemDecorator decorator = column.GetFirstOrDefaultOneLineItem(OneLineDrawingConstants.DeviceRowIndex, OneLineItemType.AssignedItem);
                    if (decorator is not null)
                    {
                        PhysicalPositionAwareDecorator physicalDecorator = (PhysicalPositionAwareDecorator)decorator;
                        if (maximumBoundMaxYLocal < physicalDecorator.Bound.MaxY)
                        {
                            maximumBoundMaxYLocal = physicalDecorator.Bound.MaxY;
                        }
                    }
                }


                foreach (Column column in container.Columns)
                {
                    OneLineItemDecorator decorator = column.GetFirstOrDefaultOneLineItem(OneLineDrawingConstants.DeviceRowIndex, OneLineItemType.AssignedItem);
                    if (decorator is not null)
                    {
                        // Pads the row above the device row by the gap to the tallest device, so
                        // every device in the frame lines up at the same top. E.g. MaxY values of
                        // 3.0 and 2.4 give the second column 0.6 more height.
                        column.RowsHeightList[OneLineDrawingConstants.DeviceRowIndex - 1] += (maximumBoundMaxYLocal - (decorator as PhysicalPositionAwareDecorator).Bound.MaxY);
                        // The insertion factor and section height are recomputed from the padded
                        // row heights; neither is lowered.
                        UpdateDeviceInsertionPoint(column);
                        UpdateSectionHeight(column);
                    }
                }
            }
            // Leaves room above the section for the frame header text.
            UpdateSectionHeightForSectionContainer(OneLineDrawingConstants.ContainerHeaderTextMargin);
        }

        public void UpdateContainerPoints(double totalHeight, bool hasGroupContainer)
        {
            double actualSectionHeight = 0;
            // Fallback frame height, used when a frame's own measured height is 0.
            double offset = SectionHeight - OneLineDrawingConstants.MarginBetweenSections;
            // Together with the half margin subtracted below, this puts device frames three
            // quarters of a section margin under totalHeight, the same level
            // UpdateMultiplierContainerBounds uses, before each frame's own offset is applied.
            totalHeight -= OneLineDrawingConstants.MarginBetweenSections / 4;

            if (hasGroupContainer)
            {
                // Space taken by multiplier headers is kept out of the device frame.
                offset = offset - GetMaxHeightOfMultiplierHeaderText();
            }

            foreach (var area in OnelineDeviceGroupContainers.Values)
            {
                // The out parameter overwrites actualSectionHeight for each frame.
                double minimumYOffset = GetMinimumVerticalPointForContainer(area, out actualSectionHeight);
                double y = totalHeight - (OneLineDrawingConstants.MarginBetweenSections / 2) + minimumYOffset;
                // X is the total width of the columns before the frame's first column; y is passed
                // negated.
                Point insertionPoint = DSizeDrawingHelper.GetPhysicalInsertionPointForCell(GetStartingOffsetOfContainer(area.Columns.First()), -y, PageSizeType.D, false);

                double width = area.Columns.Sum(column => column.Width) - (OneLineDrawingConstants.MarginBetweenColumns / 2);
                var firstDevice = area.Columns.First().GetFirstOrDefaultOneLineItem(OneLineDrawingConstants.DeviceRowIndex, OneLineItemType.AssignedItem);
                if (firstDevice is not null)
                {
                    var item = firstDevice.ObjToDecorate;
                    // A first device that carries reference text makes the frame move left and
                    // widen by referenceMargin, so the text sits inside it.
                    if (item is not null && item.IsItemHasReference)
                    {
                        insertionPoint.X -= referenceMargin;
                        width += referenceMargin;
                    }
                }
                // The frame is inset by an eighth of a column margin on both axes; its height
                // falls back to offset less the header padding when the measured height is 0.
                area.SetAreaBounds(new Point(insertionPoint.X - (OneLineDrawingConstants.MarginBetweenColumns / 8), insertionPoint.Y + (OneLineDrawingConstants.MarginBetweenColumns / 8)), actualSectionHeight != 0.0 ? actualSectionHeight : offset - area.HeaderPadding, width);
            }
        }

        /// <summary>
        /// To get the maximum height for Resi groups along with total height of the OneLine view to update the container bounds relatively
        /// </summary>
        /// <param name="totalHeight">Total height of the OneLine View</param>
        internal void UpdateMultiplierContainerBounds(double totalHeight)
        {
            foreach (AreaLevelContainer container in OnelineItemsGroupContainer)
            {
                // Area frames span their columns less a quarter margin, a smaller cut than the
                // half margin used for device frames.
                double width = container.Columns.Sum(column => column.Width) - (OneLineDrawingConstants.MarginBetweenColumns / 4);
                double height = container.Height;
                // Area frames sit three quarters of a section margin below totalHeight, and their
                // height is the measured header text height.
                double y = totalHeight - (3 * OneLineDrawingConstants.MarginBetweenSections / 4);
                Point x = DSizeDrawingHelper.GetPhysicalInsertionPointForCell(GetStartingOffsetOfContainer(container.Columns.First()), -y, PageSizeType.D, false);
                var firstDevice = container.Columns.First().GetFirstOrDefaultOneLineItem(OneLineDrawingConstants.DeviceRowIndex, OneLineItemType.AssignedItem);
                if (firstDevice is not null)
                {
                    var item = firstDevice.ObjToDecorate;
                    if (item is not null && item.IsItemHasReference)
                    {
                        // The same reference-text shift as for device frames, 1.2 units left and
                        // wider.
                        x.X -= 1.2;
                        width += 1.2;
                    }
                }
                container.SetAreaBounds(new Point(x.X - (OneLineDrawingConstants.MarginBetweenColumns / 4), x.Y), height, width);
            }
        }

        private double GetMinimumVerticalPointForContainer(DeviceGroupLevelContainer container, out double containerHeight)
        {
            // All trackers start at 0, so only negative MinY values and positive MaxY values move
            // them.
            double maxContainerYFilled = 0;
            double maximumDeviceMaxY = 0;
            double maximumDeviceMinY = 0;
            double minimumDeviceMinY = 0;
            foreach (Column column in Columns)
            {
                OneLineItemDecorator decorator = column.GetFirstOrDefaultOneLineItem(OneLineDrawingConstants.DeviceRowIndex, OneLineItemType.AssignedItem);
                if (decorator is not null)
                {
                    Bounds bounds = (decorator as PhysicalPositionAwareDecorator).Bound;
                    // Columns in the frame set the frame's own extent; every device column in the
                    // section feeds the section-wide lowest MinY.
                    if (container.Columns.Contains(column))
                    {
                        if (bounds.MinY < minimumDeviceMinY)
                        {
                            minimumDeviceMinY = bounds.MinY;
                        }
                        if (bounds.MaxY > maximumDeviceMaxY)
                        {
                            maximumDeviceMaxY = bounds.MaxY;
                        }
                    }
                    if (bounds.MinY < maximumDeviceMinY)
                    {
                        maximumDeviceMinY = bounds.MinY;
                    }
                    if (bounds.MaxY > maxContainerYFilled)
                    {
                        maxContainerYFilled = bounds.MaxY;
                    }
                }
            }
            // Zero or negative: how far the section's lowest device reaches below this frame's
            // lowest device. E.g. a section MinY of -4 and a frame MinY of -2.5 give -1.5.
            double emptyFieldInContainer = maximumDeviceMinY - minimumDeviceMinY;
            // E.g. a frame MaxY of 3 and MinY of -2.5 give 5.5 plus one row margin; a frame with
            // no extent stays 0, which makes the caller use its fallback height.
            containerHeight = maximumDeviceMaxY - minimumDeviceMinY;
            if (containerHeight != 0)
            {
                containerHeight += OneLineDrawingConstants.MarginBetweenRows;
            }
            return emptyFieldInContainer;
        }

        private void AddColumn(Column column)
        {
            // Row margins are added before the insertion factor and height are computed from the
            // column.
            column.AddMarginBetweenRows();
            columns.Add(column);
            // Back reference from the column to the section that holds it.
            column.PageSection = this;

            // Width adds up in insertion order; CanSectionAccommodateColumn checks new columns
            // against this running total.
            sectionWidth += column.Width;

            UpdateDeviceInsertionPoint(column);
            UpdateSectionHeight(column);

        }

        private void UpdateColumnGroupHeight(List<Column> columnsGroup)
        {
            // Requires a non-empty group. The first column takes the largest height of each row 0
            // to rowEndIndex, then every other column copies those heights. E.g. row heights of
            // 1.5, 2.0 and 1.0 all become 2.0.
            var firstColumn = columnsGroup[0];
            for (int i = 0; i <= rowEndIndex; i++)
            {
                for (int j = 1; j < columnsGroup.Count; j++)
                {
                    var column = columnsGroup[j];
                    if (firstColumn.RowsHeightList[i] < column.RowsHeightList[i])
                    {
                        firstColumn.RowsHeightList[i] = column.RowsHeightList[i];
                    }
                }
            }
            for (int i = 1; i < columnsGroup.Count; i++)
            {
                var column = columnsGroup[i];
                for (int j = 0; j <= rowEndIndex; j++)
                {
                    column.RowsHeightList[j] = firstColumn.RowsHeightList[j];
                }
            }
        }

        /// <summary>
        /// Updates the device insertion point.
        /// </summary>
        /// <param name="column">The column.</param>
        private void UpdateDeviceInsertionPoint(Column column)
        {
            ColumnHeight = column.CalculateAssignedItemsHeight();

            // The device is looked up at RowEndIndex, the section's last row.
            OneLineItemDecorator decorator = column.GetFirstOrDefaultOneLineItem(RowEndIndex, OneLineItemType.AssignedItem);
            if (decorator is not null)
            {
                // The device's MaxY is where the items above it start.
                deviceRowInsertionFactorY = ((PhysicalPositionAwareDecorator)decorator).Bound.MaxY;
                oldDeviceInsertionFactor = deviceRowInsertionFactorY;
            }
            else if (!column.IsSingleRow)
            {
                // With no device here, the last device's top is reused, never below 1.0, so the
                // column stays level with its neighbours.
                deviceRowInsertionFactorY = Math.Max(defaultDeviceInsertionFactor, oldDeviceInsertionFactor);
            }
            else
            {
                // A single-row column without a device adds no height, and
                // deviceRowInsertionFactorY keeps the previous column's value.
                ColumnHeight = 0;
            }

            // Only ever grows. E.g. a device MaxY of 2.5 and an items height of 6 raise a factor
            // of 7 to 8.5.
            DeviceInsertionFactor = Math.Max(this.DeviceInsertionFactor, deviceRowInsertionFactorY + ColumnHeight);
        }

        private void UpdateSectionHeight(Column column)
        {
            double columnMaximumHeight = 0.0;
            if (column.IsSingleRow)
            {
                // Single-row columns are measured by their items alone.
                columnMaximumHeight = column.CalculateAssignedItemsHeight();
            }
            else
            {
                OneLineItemDecorator decorator = column.GetFirstOrDefaultOneLineItem(RowEndIndex, OneLineItemType.AssignedItem);
                if (decorator is not null)
                {
                    var device = (PhysicalPositionAwareDecorator)decorator;
                    // Kept as a section-wide maximum, so one deep device sets the depth below the
                    // insertion factor for every later column.
                    maximumMinYOfDevice = Math.Max(maximumMinYOfDevice, Math.Abs(device.Bound.MinY));
                }
                // E.g. a factor of 8.5 and a device MinY of -1.2 give 9.7.
                columnMaximumHeight = DeviceInsertionFactor + maximumMinYOfDevice;
            }
            // The section height does not shrink as columns are added.
            SectionHeight = Math.Max(SectionHeight, columnMaximumHeight);
        }

        internal void UpdateSectionHeightForSectionContainer(double margin)
        {
            // All three values shift together, so devices and references move down by the same
            // amount as the header space added on top. Each call adds its margin, so calls for
            // multiplier headers and device-group headers accumulate.
            DeviceReferenceOffsetFactor += margin;
            DeviceInsertionFactor += margin;
            SectionHeight += margin;
        }

        private IEnumerable<Column> GetAllConnectedColumns(Column column)
        {
            List<Column> connectedColumns = new List<Column>();
            connectedColumns.Add(column);
            // Collects the following columns up to, but not including, the next column with a
            // device in the device row. E.g. A (device), B, C, D (device) gives A, B, C.
            for (int i = Columns.IndexOf(column) + 1; i < Columns.Count; i++)
            {
                if (Columns[i].GetFirstOrDefaultOneLineItem(OneLineDrawingConstants.DeviceRowIndex, OneLineItemType.AssignedItem) is not null)
                {
                    break;
                }
                else
                {
                    connectedColumns.Add(Columns[i]);
                }
            }
            return connectedColumns;
        }

        private double GetStartingOffsetOfContainer(Column column)
        {
            double startingOffset = 0;
            // Sums the widths of the columns before this one. E.g. widths of 4 and 5 give 9 for
            // the third column; a column not in the section gives 0, since IndexOf returns -1.
            for (int i = 0; i < Columns.IndexOf(column); i++)
            {
                startingOffset += Columns[i].Width;
            }
            return startingOffset;
        }

        #endregion
    }
}
