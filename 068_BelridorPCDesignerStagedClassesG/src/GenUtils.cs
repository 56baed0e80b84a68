/*
 * Turns spaced entity names into identifiers: FormatName lowercases, joins and capitalizes the
 * words, SQLiteName only drops the spaces.
 */
using System.Text.RegularExpressions ;

namespace Belridor.PCDesigner.StagedClassesGenerator
{
    public static class GenUtils {
        public static string FormatName ( string name ) {
            var timeout = System.TimeSpan.FromSeconds(2);
            name = Regex.Replace(name.ToLower(), @" (\d)", "_$1", RegexOptions.None, timeout); 
            var nameArray = name.Split ( ' ' ) ;
            for ( int i = 0 ; i < nameArray.Length ; i++ )
                nameArray[i] = Capitalize ( nameArray[i] ) ;
            return string.Concat ( nameArray ) ;
        }

        public static string SQLiteName ( string name ) {
            // Case is kept as given: "Order Line" becomes "OrderLine".
            var result = string.Concat (name.Split ( ' ' )) ;
            return result ;
        }

        public static string Capitalize ( string input ) {
            // Empty and one-character strings take ToUpper, so the empty entries that doubled
            // spaces leave after Split pass through unchanged.
            return input.Length > 1 ? char.ToUpper ( input[0] ) + input.Substring ( 1 ) : input.ToUpper ( ) ;
        }
    }
}
