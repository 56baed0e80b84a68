/*
 * Numbers enclosure columns from zero, with the shared five first and AssociatedTemplateID last at
 * 23.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum EnclosureTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        ModelInfoID,
        Name,
        ColorInfoID,
        PowerPanelInfoID,
        Feeder,
        DesktopServerInfoid,

        /// <summary>
        /// The blank line above does not break the count: MaxLoadsSupported follows
        /// DesktopServerInfoid at 10 and is 11.
        /// </summary>
        MaxLoadsSupported,
        ModelNum,
        PowerPanelFeedType,
        PowerPanelFeed,
        FeedSize,         
        CustomBreakerSize,
        TotalLinksSupported,
        AicRating,
        Sccr,
        IsNemaRated,
        Voltage,
        AlternateWiringVoltage,

        //for enclosure template
        AssociatedTemplateID,
        // named by 011's writers
        PanelName,
        EnclosedFeederName,
        SystemInfoId,
        ModelNumber
    }
}
