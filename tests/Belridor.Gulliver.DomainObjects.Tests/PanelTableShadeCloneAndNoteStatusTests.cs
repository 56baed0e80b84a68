using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// A cached panel table keeps its obsolete rows out, shades that differ in draw side are no clones, and
/// setting a note's status to the status it has changes nothing.
/// </summary>
[Collection("Configured")]
public class PanelTableShadeCloneAndNoteStatusTests
{
    [Fact]
    public void A_cached_panel_table_leaves_out_its_obsolete_rows()
    {
        var calculator = (QSPanelSolutionCalculator)RuntimeHelpers.GetUninitializedObject(typeof(QSPanelSolutionCalculator));
        var table = new DataTable();
        table.Columns.Add("QSPANELINFOID", typeof(int));
        table.Columns.Add("IsObsolete", typeof(bool));
        table.Rows.Add(1, false);
        table.Rows.Add(2, true);
        // The table as the first call for model 7 cached it; this is the second call.
        typeof(QSPanelSolutionCalculator).GetField("qsPanelInfoDataTable", BindingFlags.NonPublic | BindingFlags.Instance)!
            .SetValue(calculator, new Dictionary<uint, DataTable> { [7] = table });
        MethodInfo getQSPanelInfo = typeof(QSPanelSolutionCalculator).GetMethod("GetQSPanelInfo", BindingFlags.NonPublic | BindingFlags.Instance)!;

        var rows = (DataRow[])getQSPanelInfo.Invoke(calculator, [7u, QSPanelProperty.Unknown, 0])!;

        Assert.Equal([1], rows.Select(row => row.Field<int>("QSPANELINFOID")));
    }

    [Fact]
    public void Shades_that_differ_only_in_draw_side_are_not_clones()
    {
        var fixture = (ShadeFixture)RuntimeHelpers.GetUninitializedObject(typeof(ShadeFixture));
        FieldInfo owner = typeof(LoadTypePropertiesBase).GetField("ownerFixture", BindingFlags.NonPublic | BindingFlags.Instance)!;
        FieldInfo drawSide = typeof(QSShadeLoadTypeProperties).GetField("drawSide", BindingFlags.NonPublic | BindingFlags.Instance)!;
        var left = (QSShadeLoadTypeProperties)RuntimeHelpers.GetUninitializedObject(typeof(QSShadeLoadTypeProperties));
        var right = (QSShadeLoadTypeProperties)RuntimeHelpers.GetUninitializedObject(typeof(QSShadeLoadTypeProperties));
        owner.SetValue(left, fixture);
        owner.SetValue(right, fixture);
        Assert.True(left.IsCloneOf(right));

        drawSide.SetValue(right, ShadeDrawSide.Left);

        Assert.False(left.IsCloneOf(right));
    }

    [Fact]
    public void Setting_a_note_to_the_status_it_has_raises_no_change()
    {
        var rfi = (RFI)RuntimeHelpers.GetUninitializedObject(typeof(RFI));
        var changed = new List<string?>();
        ((INotifyPropertyChanged)rfi).PropertyChanged += (_, e) => changed.Add(e.PropertyName);

        rfi.SetPropertyInternal("RFIStatus", rfi.RFIStatus);

        Assert.Empty(changed);
    }
}
