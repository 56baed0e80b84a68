/*
 * Reads one load-state step parameter row and turns it into property values for an Add or Edit
 * modification: intensity, fade, delay, the color fields, vibrancy and the auto-vibrancy flag.
 * Nullable color columns are flattened to int, with int.MinValue standing for an empty column.
 * Vibrancy is either taken from the row or recomputed from the color fields through
 * ColorConversion. Add uses the TK-style property ids and Edit the plain ones, and both send the
 * same ten values.
 */
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.SQLiteDataReaders;

public class GoToLoadStateParameterSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
{
    public override SQLiteTables SQLiteTable => SQLiteTables.AssignmentCommandGoToLoadStateParameter;

    public override IList<string> TableColumns => Enum.GetNames(typeof(GoToLoadStateParameterTableColumns));

    public GoToLoadStateParameterSQLiteDataReader(uint systemId) : base(systemId) { }

    protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader)
    {
        return new GoToLoadStateParameterDBData(reader);
    }

    /// <summary>
    /// Nothing is added when no row has the modification's ObjectID, or when the action is neither
    /// Add nor Edit.
    /// </summary>
    public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
    {
        if (GetProcessorDBData(databaseModificationsDBData.ObjectID) is GoToLoadStateParameterDBData goToLoadStateDBData)
        {
            switch (databaseModificationsDBData.DatabaseUpdateAction)
            {
                case DatabaseUpdateActions.Insert:
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.IntensityTKINT, goToLoadStateDBData.Intensity);
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.FadeTKINT, goToLoadStateDBData.Fade);
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.DelayTKINT, goToLoadStateDBData.Delay);
                    // Color and CIE fields go through GetColorParameterValue, so an empty column
                    // reaches the modification as int.MinValue rather than null.
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.ColorTK, GetColorParameterValue(goToLoadStateDBData.CCT));
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.CIExTK, GetColorParameterValue(goToLoadStateDBData.CIE1931X));
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.CIEyTK, GetColorParameterValue(goToLoadStateDBData.CIE1931Y));
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.VibrancyTK, GetVibrancyParameterValue(goToLoadStateDBData));
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.COLOR_SWATCH_TEMPLATE_ID, GetColorParameterValue(goToLoadStateDBData.ColorSwatchTemplateID));
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.WARMDIMCURVE, GetColorParameterValue(goToLoadStateDBData.WarmDimCurveID));
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.GUIAUTOVIBRANCY, goToLoadStateDBData.GUIAutoVibrancy);
                    break;
                case DatabaseUpdateActions.Update:
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.Intensity, goToLoadStateDBData.Intensity);
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.Fade, goToLoadStateDBData.Fade);
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.Delay, goToLoadStateDBData.Delay);
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.CIEx, GetColorParameterValue(goToLoadStateDBData.CIE1931X));
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.CIEy, GetColorParameterValue(goToLoadStateDBData.CIE1931Y));
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.ColorSwatchTemplateID, GetColorParameterValue(goToLoadStateDBData.ColorSwatchTemplateID));
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.Vibrancy, GetVibrancyParameterValue(goToLoadStateDBData));
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.GUIAutoVibrancy, goToLoadStateDBData.GUIAutoVibrancy);
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.WarmDimCurveID, GetColorParameterValue(goToLoadStateDBData.WarmDimCurveID));
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.CCT, GetColorParameterValue(goToLoadStateDBData.CCT));
                    break;
            }
        }
    }

    /// <summary>
    /// Maps an empty nullable column to int.MinValue and otherwise converts the uint, so 2700 stays
    /// 2700 and null becomes int.MinValue; a stored value above int.MaxValue makes Convert.ToInt32
    /// throw OverflowException rather than wrap.
    /// </summary>
    private int GetColorParameterValue(uint? parameterValue)
    {
        if (parameterValue.HasValue)
        {
            return Convert.ToInt32(parameterValue);
        }

        return int.MinValue;
    }

    /// <summary>
    /// True only when all four inputs hold the int.MinValue marker, that is, when every color
    /// column of the row was empty.
    /// </summary>
    private bool AreColorPropertiesNull(int warmDimCurveId, int cct, int cIE1931X, int cIE1931y)
    {
        return warmDimCurveId == int.MinValue && cct == int.MinValue && cIE1931X == int.MinValue && cIE1931y == int.MinValue;
    }

    /// <summary>
    /// Picks vibrancy in three steps. With GUIAutoVibrancy set, the stored vibrancy is ignored and
    /// a value is always computed from the warm-dim curve, CCT and CIE x and y. Otherwise a stored
    /// vibrancy is returned as is. With no stored value, the result is int.MinValue when all four
    /// color columns are empty, and a computed value otherwise. For example, no vibrancy, CCT 3000
    /// and the other three empty passes 3000 with three int.MinValue markers to GetOptimalVibrancy.
    /// </summary>
    private int GetVibrancyParameterValue(GoToLoadStateParameterDBData gotoLoadStateDBData)
    {
        int? vibrancy = gotoLoadStateDBData.Vibrancy.HasValue ? (int?)gotoLoadStateDBData.Vibrancy : null;

        if (gotoLoadStateDBData.GUIAutoVibrancy)
        {
            vibrancy = ColorConversion.GetOptimalVibrancy(
                GetColorParameterValue(gotoLoadStateDBData.WarmDimCurveID),
                GetColorParameterValue(gotoLoadStateDBData.CCT),
                GetColorParameterValue(gotoLoadStateDBData.CIE1931X),
                GetColorParameterValue(gotoLoadStateDBData.CIE1931Y));
        }
        else if(!vibrancy.HasValue)
        {
            if (AreColorPropertiesNull(GetColorParameterValue(gotoLoadStateDBData.WarmDimCurveID),
                GetColorParameterValue(gotoLoadStateDBData.CCT),
                GetColorParameterValue(gotoLoadStateDBData.CIE1931X),
                GetColorParameterValue(gotoLoadStateDBData.CIE1931Y)))
            {
                // Keeps the empty marker instead of computing a vibrancy from a color that has no
                // inputs.
                vibrancy = int.MinValue;
            }
            else
            {
                vibrancy = ColorConversion.GetOptimalVibrancy(
                    GetColorParameterValue(gotoLoadStateDBData.WarmDimCurveID),
                    GetColorParameterValue(gotoLoadStateDBData.CCT),
                    GetColorParameterValue(gotoLoadStateDBData.CIE1931X),
                    GetColorParameterValue(gotoLoadStateDBData.CIE1931Y));
            }
        }
        return vibrancy.Value;
    }
}
