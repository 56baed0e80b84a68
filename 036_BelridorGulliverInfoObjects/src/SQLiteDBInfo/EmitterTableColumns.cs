/*
 * Numbers emitter columns from zero: IntegrationID is 5 and Name 6, and ExtendedObjectID closes at
 * 20.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum EmitterTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        IntegrationID,
        Name,
        ChromaZoneID,
        OutputNumberOnLink,
        EmitterControllerID,
        CompositeEmitterID,
        GainGroupID,
        AbsoluteMinimumLevel,
        LoadType,
        HighEndTrimIntensity,
        LowEndTrimIntensity,
        /// <summary>
        /// High-end members precede low-end ones: HighEndTrimIntensity 14, LowEndTrimIntensity 15,
        /// SupportedHighEndCCT 16, SupportedLowEndCCT 17.
        /// </summary>
        SupportedHighEndCCT,
        SupportedLowEndCCT,
        IsTuningSettingsSupported,
        EmitterChannelConfigID,
        ExtendedObjectID,
        // named by 011's writers
        HighEnd,
        LowEnd,
        PhysicalHighEnd,
        PhysicalLowEnd,
        Xid
    }
}
