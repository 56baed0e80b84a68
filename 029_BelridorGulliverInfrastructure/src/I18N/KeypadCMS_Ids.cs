/*
 * String table KeypadCMS_Ids: the generated table is absent from the first commit, so it is written here in its
 * plainest working form: each member is a string key equal to its own name. Only the members that the
 * callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class KeypadCMS_Ids
    {
        public const string prodDscr_Alisse = "prodDscr_Alisse";
        public const string prodDscr_Dynamic_Keypad = "prodDscr_Dynamic_Keypad";
        public const string prodDscr_HWQS_Hybrid = "prodDscr_HWQS_Hybrid";
        public const string prodDscr_HWQS_Hybrid_Keypad = "prodDscr_HWQS_Hybrid_Keypad";
        public const string prodDscr_HWQS_International_Keypads = "prodDscr_HWQS_International_Keypads";
        public const string prodDscr_HWQS_Keypad = "prodDscr_HWQS_Keypad";
        public const string prodDscr_HWQS_Tabletop = "prodDscr_HWQS_Tabletop";
        public const string prodDscr_HWQS_Tradition_Keypad = "prodDscr_HWQS_Tradition_Keypad";
        public const string prodDscr_HWQS_VingCard = "prodDscr_HWQS_VingCard";
        public const string prodDscr_HWQS_WallBoxClosureInterface = "prodDscr_HWQS_WallBoxClosureInterface";
        public const string prodDscr_PALLADIOM = "prodDscr_PALLADIOM";
        public const string prodDscr_Wired_Euro_SeeTouch = "prodDscr_Wired_Euro_SeeTouch";
        public const string prodDscr_Wired_SeeTouch = "prodDscr_Wired_SeeTouch";
        public const string prodDscr_Wireless_Hybrid = "prodDscr_Wireless_Hybrid";
        public const string prodDscr_Wireless_LBTT = "prodDscr_Wireless_LBTT";
        public const string prodDscr_Wireless_Pico = "prodDscr_Wireless_Pico";
        public const string prodDscr_Wireless_SeeTouch = "prodDscr_Wireless_SeeTouch";
        public const string prodDscr_Wireless_Stanza = "prodDscr_Wireless_Stanza";
        public const string prodDscr_Wirless_Vierti = "prodDscr_Wirless_Vierti";
        public const string prodDscr_myRoom_PALLADIOM = "prodDscr_myRoom_PALLADIOM";
        public const string prod_Dscr_Keyswitch = "prod_Dscr_Keyswitch";
    }
}
