/*
 * Enumerates the shapes a connection line can take, numbered from 1, so 0 matches no named member.
 * Each member carries an I18NInformation attribute that names a string resource id. Many shapes
 * share the same id, so the attributes map all these shapes onto only three resources.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    /// <summary>
    /// Although there are no physical references on the PageReferenceType property,
    /// these values are used to set the pageRefResource string to denote if we are
    /// off project points (or maybe other things in the future).
    /// </summary>
    internal enum ConnectionLineType
    {
        [I18NInformation(StringResources.StringResourceIds.IDS_RISER_UPRIGHT)]
        UpRight = 1,
        [I18NInformation(StringResources.StringResourceIds.IDS_RISER_UPRIGHT)]
        UpLeft,
        [I18NInformation(StringResources.StringResourceIds.IDS_RISER_UPRIGHT)]
        DualUpRight,
        /// <summary>
        /// RightUpRight shares its resource id with RightDown and RightUpRightDown, while
        /// Horizontal alone uses the horizontal comment id.
        /// </summary>
        [I18NInformation(StringResources.StringResourceIds.IDS_RISER_RIGHTUPRIGHT)]
        RightUpRight,
        [I18NInformation(StringResources.StringResourceIds.IDS_RISER_UPRIGHT)]
        UpRightControlSationSensor,
        [I18NInformation(StringResources.StringResourceIds.IDS_RISER_UPRIGHT)]
        DualUpRightControlSationSensor,
        [I18NInformation(StringResources.StringResourceIds.IDS_RISER_HORIZONTAL_COMMENT)]
        Horizontal,
        [I18NInformation(StringResources.StringResourceIds.IDS_RISER_RIGHTUPRIGHT)]
        RightDown,
        [I18NInformation(StringResources.StringResourceIds.IDS_RISER_UPRIGHT)]
        UPLeftUpRight,
        [I18NInformation(StringResources.StringResourceIds.IDS_RISER_UPRIGHT)]
        Vertical,
        [I18NInformation(StringResources.StringResourceIds.IDS_RISER_RIGHTUPRIGHT)]
        RightUpRightDown,
        [I18NInformation(StringResources.StringResourceIds.IDS_RISER_UPRIGHT)]
        UpRightDown,
        [I18NInformation(StringResources.StringResourceIds.IDS_RISER_UPRIGHT)]
        UpRightUpRightDown,
        [I18NInformation(StringResources.StringResourceIds.IDS_RISER_UPRIGHT)]
        DownRight = 14
    }
}
