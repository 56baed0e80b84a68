/*
 * Numbers load-state columns; Delay precedes Fade here at 1 and 2, the reverse of
 * GoToLevelParamTableColumns, and GUIAutoVibrancy ends at 10.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum GoToLoadStateParameterTableColumns
    {
        ObjectID,
        Delay,
        Fade,
        CIE1931X,
        CIE1931Y,
        Intensity,
        Vibrancy,
        ColorSwatchTemplateID,
        WarmDimCurveID,
        CCT,
        GUIAutoVibrancy
    }
}
