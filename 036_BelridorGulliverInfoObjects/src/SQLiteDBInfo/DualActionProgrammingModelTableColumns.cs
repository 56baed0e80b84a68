/*
 * Numbers dual-action programming-model columns from zero, with the shared five first and
 * ExtendedObjectID last at 16.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum DualActionProgrammingModelTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        LedLogic,        
            UseReverseLedLogic,
            Note,
            LightingControlType,
            ReferencePresetForLed,
            AllowDoubleTap,
            StopQedShadesIfMoving,
            /// <summary>
            /// The three preset references sit together in press, release, double-tap order at 12,
            /// 13 and 14.
            /// </summary>
            RefPressPresetID,
            RefReleasePresetID,
            RefDoubleTapPresetID,
            NoLastButtonPressRaiseLower,
            ExtendedObjectID,
            // named by 011's writers
            Notes,
            Xid       
    };
}
