/*
 * Numbers touchscreen-keypad columns: the eight shared device members, then
 * TouchscreenKeypadInfoID 8, Name 9, PageIndex 10, and KeypadText last at 13.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum KeypadTouchScreenUserInterfaceTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        DeviceComponentNumber,
        CommMasterComponentNumber,
        CommMasterDeviceID,
        TouchscreenKeypadInfoID,
        Name,
        PageIndex,
        PageTemplateID,
        KeypadImage,
        KeypadText,
        // named by 011's writers
        Id
    }    
}
