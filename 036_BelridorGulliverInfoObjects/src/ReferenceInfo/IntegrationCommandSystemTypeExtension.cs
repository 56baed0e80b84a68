/*
 * Finds which integration system a command string names by matching the text after a leading "!"
 * against the names of the IntegrationCommandSystemType members.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    #region IntegrationCommandSystemTypeExtension
    /// <summary>
    ///		Serial devices like 
    ///		ILLUMINATE, QIO, QSE-IO, Software, nFuseLT dimmer modules, 
    ///		NWK processors, Belridor ethernet devices (GRAFIK 3 Control units, 
    ///		Belridor remote center stations, GRAFIK 5 Control units), 
    ///		home theater and audio/visual equipment have more than one 
    ///		protocol for etheret/Serial Data interface.
    /// </summary>
    [DenySublassing]
    public static class IntegrationCommandSystemTypeExtension
    {
        /// <summary>
        /// extract IntegrationCommandSystemType enum value
        /// </summary>
        /// <param name="commandUserFormattedString">
        /// 			command inform of !Serial##Lamp#1#Raise
        /// 		</param>
        /// <returns name="string"></returns>
        [DenySublassing]
        public static IntegrationCommandSystemType GetIntegrationCommandSystemType(this string commandUserFormattedString)
        {
            // Members are tried in declaration order and the first prefix match wins. If one
            // member's name begins with another's, the one declared first takes strings meant for
            // either.
            foreach (var enumVal in Enum.GetValues(typeof(IntegrationCommandSystemType)))
            {
                // The match is case-sensitive, and the name need not be followed by a separator. A
                // null string throws here.
                if (commandUserFormattedString.StartsWith("!" + enumVal.ToString()))
                    return (IntegrationCommandSystemType)enumVal;
            }
            // A string with no leading "!", or one that names no member, gives Other.
            return IntegrationCommandSystemType.Other;
        }

    }
    #endregion
}
