/*
 * Numbers LED-fixture columns with no ObjectID: eight Processor-suffixed members at 0 to 7, then
 * the two GUI-suffixed ones, BeamIdGUI 8 and LedFixtureLampWattageIdGUI 9.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum LedFixtureTableColumns
    {
        ColorTempTypeIdProcessor,
        HangingOptionTypeIdProcessor,
        CeilingThicknessTypeIdProcessor,
        ColorTypeIdProcessor,
        LensTypeIdProcessor,
        OptionsTypeIdProcessor,
        LedFixtureInfoIdProcessor,
        ControlMethodInfoIdProcessor,
        BeamIdGUI,
        LedFixtureLampWattageIdGUI,
        // named by 011's writers
        ColorTempTypeId,
        HangingOptionTypeId,
        CeilingThicknessTypeId,
        ColorTypeId,
        LensTypeId,
        OptionsTypeId,
        LedFixtureInfoId,
        ControlMethodInfoId
    };
}
