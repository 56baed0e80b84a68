/*
 * String table ShdCMS_Ids: the generated table is absent from the first commit, so it is written here in its
 * plainest working form: each member is a string key equal to its own name. Only the members that the
 * callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class ShdCMS_Ids
    {
        public const string prodDscr_Wired_CCIShade = "prodDscr_Wired_CCIShade";
        public const string prodDscr_Wired_RollerShade = "prodDscr_Wired_RollerShade";
        public const string prodDscr_Wired_Smart10PowerPanel = "prodDscr_Wired_Smart10PowerPanel";
        public const string prodDscr_Wired_Soft_Sheer_Vertical_Vane_Shade = "prodDscr_Wired_Soft_Sheer_Vertical_Vane_Shade";
        public const string prodDscr_Wireless_CellularShade = "prodDscr_Wireless_CellularShade";
        public const string prodDscr_Wireless_Godwit_Shade = "prodDscr_Wireless_Godwit_Shade";
        public const string prodDscr_Wireless_RollerShade = "prodDscr_Wireless_RollerShade";
        public const string prodDscr_Wireless_Soft_Sheer_Vertical_Vane_Shade = "prodDscr_Wireless_Soft_Sheer_Vertical_Vane_Shade";
        public const string prodDscr_Wireless_VenetianBlind = "prodDscr_Wireless_VenetianBlind";
        public const string prodDscr_qsTiltOnly = "prodDscr_qsTiltOnly";
    }
}
