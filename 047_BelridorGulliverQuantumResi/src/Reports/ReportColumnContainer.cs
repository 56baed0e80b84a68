/*
 * Lays out report sections side by side in a WPF Table that has one row and one cell per column.
 * The column count comes from the available width, so each column gets at least the minimum
 * content width. Content is added through Blocks, which lazily opens a Section in the current
 * column; section and column breaks clear that section so the next Blocks access starts a new one.
 * Vertical position is tracked as StartPoint (top of every column), RunningHeight (current
 * position) and EndPoint (lowest point reached). Apart from borders and section gaps, content
 * heights are not measured here.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// Container for a column oriented group of report sections. 
/// </summary>
public class ReportColumnContainer
{
    #region Fields / Properties
    /// <summary>
    /// The smallest content width a column may get; widths below it still get one column.
    /// </summary>
    private const double MinimumContentWidthPerColumn = 960.0D;
    private const double ColumnSpacing = 68.50;        // This value should match Gutter Size in the LAFC Column Layout Specification
    internal const double SectionSpacing = 27.0;    // This value should match Gap Size in the LAFC Column Layout Specification

    private Table container;
    private double availableWidth;
    /// <summary>
    /// Zero-based index of the column now receiving content; it only moves forward.
    /// </summary>
    private int runningColumn;
    private double startPoint = 0;                     // Changes only via constructor or SetStartHeight() method.
    private double runningHeight = 0;                  // Set via setter. Changing via setter ensures that EndPoint is updated, when required.
    private double endPoint = 0;                       // Changes only via RunningHeight setter or SetStartHeight() method.
    /// <summary>
    /// Null means the next Blocks access opens a new section.
    /// </summary>
    private Section currentSection = null;
    private bool needsBorder = false;
    /// <summary>
    /// Fixed at construction from the width; the initial 1 is always overwritten.
    /// </summary>
    private readonly int numberOfColumns = 1;

    #region Properties

    public Table Container
    {
        get { return container; }
    }

    public int NumberOfColumns
    {
        get { return numberOfColumns; }
    }

    public int RunningColumn
    {
        get { return runningColumn; }
    }

    public BlockCollection Blocks
    {
        get
        {
            if (currentSection == null)
            {
                // The section opens in the cell of the current column, so a column change needs
                // currentSection cleared first, as the break methods do.
                AddSection(container.RowGroups[0].Rows[0].Cells[RunningColumn]);
            }
            return currentSection.Blocks;
        }
    }

    public double StartPoint
    {
        get { return startPoint; }
        // Going through SetStartHeight also resets RunningHeight and EndPoint to the new value.
        set { SetStartHeight(value); }
    }

    public double RunningHeight
    {
        get { return runningHeight; }
        // Goes through SetRunningHeight, so EndPoint can only grow through this path.
        set { SetRunningHeight(value); }
    }

    public double EndPoint
    {
        get { return endPoint; }
    }

    /// <summary>
    /// Should container sections have a border applied to them.
    /// </summary>
    internal bool NeedsBorder
    {
        get { return needsBorder; }
        set { needsBorder = value; }
    }
    #endregion

    #endregion

    #region Constructors
    public ReportColumnContainer(double width)
    {
        availableWidth = width;
        // The column count must be set before CreateContainer, which sizes the columns and their
        // padding from it.
        numberOfColumns = CalculateNumberOfColumns(width);
        CreateContainer();
    }
    #endregion

    #region Private methods
    private Table CreateContainer()
    {
        container = new Table();
        container.Margin = new Thickness(0);
        container.CellSpacing = 0;

        // add correct number of columns
        for (int i = 0; i < NumberOfColumns; i++)
            container.Columns.Add(new TableColumn
            {
                Width = new GridLength(GetTotalWidthOfColumn(i), GridUnitType.Pixel)
            });

        // add the one and only row group
        container.RowGroups.Add(new TableRowGroup());

        // add the one and only row to the group
        container.RowGroups[0].Rows.Add(new TableRow());

        // add the correct number of cells to that row
        for (int i = 0; i < NumberOfColumns; i++)
        {
            TableCell cell = new TableCell();
            // Padding is included in the width from GetTotalWidthOfColumn, so the content area
            // stays at GetColumnWidth.
            cell.Padding = CalculatePaddingForColumn(i);
            container.RowGroups[0].Rows[0].Cells.Add(cell);
        }

        return container;
    }

    /// <summary>
    /// Attempt to insert a column break if the current column is not the last column.
    /// </summary>
    /// <returns>True if a column break was inserted, false otherwise.</returns>
    public bool TryInsertColumnBreak()
    {
        bool sucessfulColumnBreak = false;

        // Fails in the last column, leaving overflow to the caller.
        if (runningColumn < NumberOfColumns - 1)
        {
            runningColumn++;
            // The new column starts at the top. EndPoint keeps the lowest value reached so far,
            // because the setter never lowers it.
            RunningHeight = StartPoint;
            currentSection = null;
            sucessfulColumnBreak = true;
        }

        return sucessfulColumnBreak;
    }

    /// <summary>
    /// Attempt to insert a section break with specific spacing if the available height can accommodate it.
    /// </summary>
    /// <param name="availableHeight">The available height for the current column.</param>
    /// <returns>True if a section break was inserted, false otherwise.</returns>
    internal bool TryInsertSectionBreak(double availableHeight)
    {
        bool sucessfulSectionBreak = false;

        // Needs strictly more than 27 units left. For example, 500 available with RunningHeight
        // 473 leaves exactly 27 and fails.
        if (availableHeight - RunningHeight > SectionSpacing)
        {
            // An empty table whose top margin provides the gap between sections.
            Table table = new Table();
            table.Margin = new Thickness(0, SectionSpacing, 0, 0);
            table.Padding = new Thickness(0);
            container.RowGroups[0].Rows[0].Cells[RunningColumn].Blocks.Add(table);
            RunningHeight += SectionSpacing;
            currentSection = null;

            sucessfulSectionBreak = true;
        }

        return sucessfulSectionBreak;
    }

    private void AddSection(TableCell tableCell)
    {
        Section section = new Section();
        if (NeedsBorder)
        {
            section.BorderBrush = Brushes.Black;
            section.BorderThickness = new Thickness(0.5);
        }
        // Adds 1 (0.5 top plus 0.5 bottom) with a border and 0 without.
        RunningHeight += section.BorderThickness.Top + section.BorderThickness.Bottom;
        tableCell.Blocks.Add(section);
        currentSection = section;
    }
    #endregion

    #region Public methods

    /// <summary>
    /// returns the total available column width without considering padding on left and right side of the column
    /// in total the available width is gutters/columnspacing + tablecolumn.padding+ numberofcolumns*columnwidth
    /// </summary>
    /// <returns></returns>
    public double GetColumnWidth()
    {
        // For example, width 2000 gives 2 columns, so each is (2000 − 68.5) / 2 = 965.75.
        return (availableWidth - ((NumberOfColumns - 1) * ColumnSpacing)) / NumberOfColumns;
    }

    public void SetPadding(Thickness padding)
    {
        container.Padding = padding;    // This can potentially be used to simplify other methods.
        // Setting StartPoint resets RunningHeight and EndPoint too, so this call belongs before
        // any content is added.
        StartPoint += padding.Top;
    }
    #endregion

    #region Private method

    private int CalculateNumberOfColumns(double availableWidth)
    {
        // n columns need n × 960 plus (n − 1) × 68.5, which rearranges to this formula. For
        // example, 2000 gives 2068.5 / 1028.5 ≈ 2.01, so 2 columns; 900 gives 0, which is raised
        // to 1.
        int numberOfColumns = (int)Math.Floor((availableWidth + ColumnSpacing) / (MinimumContentWidthPerColumn + ColumnSpacing));
        return numberOfColumns <= 0 ? 1 : numberOfColumns;
    }

    private double GetTotalWidthOfColumn(int columnIndex)
    {
        double columnWidth = GetColumnWidth();
        Thickness padding = CalculatePaddingForColumn(columnIndex);
        // For example, column 0 of two at width 2000 is 965.75 + 34.25 = 1000, so the column
        // widths add back up to the available width.
        return columnWidth + padding.Left + padding.Right;
    }

    private Thickness CalculatePaddingForColumn(int columnIndex)
    {
        Thickness padding;
        // Outer edges get no padding and inner edges get half the spacing, so two neighbouring
        // halves form one full gutter.
        if (NumberOfColumns == 1)
        {
            padding = new Thickness(0);
        }
        else if (columnIndex == 0)
        {
            padding = new Thickness(0, 0, ColumnSpacing / 2, 0);
        }
        else if (columnIndex == NumberOfColumns - 1)
        {
            padding = new Thickness(ColumnSpacing / 2, 0, 0, 0);
        }
        else
        {
            padding = new Thickness(ColumnSpacing / 2, 0, ColumnSpacing / 2, 0);
        }
        return padding;
    }

    private void SetStartHeight(double value)
    {
        startPoint = value;
        runningHeight = value;
        // Unlike the RunningHeight setter, this can lower EndPoint.
        endPoint = startPoint;                           //Assignment only. Column will not draw over the initial starting point value.
    }

    private void SetRunningHeight(double value)
    {
        runningHeight = value;
        if (runningHeight > endPoint)
        {
            endPoint = runningHeight;
        }
    }
    #endregion
}
