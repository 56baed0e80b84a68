/*
 * Gives each ButtonEngravingOption a fixed rank for sorting and a display string. The rank table
 * is built on the first SortOrder call and kept in a static field that every later call reuses.
 * Display strings come from BelridorEnum.GetValueString, and Unknown gets none.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class ButtonEngravingOptionExtensions
    {
        #region Private Fields

        /// <summary>
        /// Null until the first SortOrder call; after that it holds one rank for each of the six
        /// options listed there.
        /// </summary>
        private static Dictionary<ButtonEngravingOption, int> sortOrderMap;

        #endregion

        #region Public Methods
        /// <summary>
        /// Ranks run from 1 for Unknown to 6 for LargeIcon, so sorting ascending puts Unknown first
        /// and LargeIcon last. The Dictionary indexer throws KeyNotFoundException for an option
        /// that isn't in the table.
        /// </summary>
        public static int SortOrder(this ButtonEngravingOption type)
        {
            if (sortOrderMap == null)
            {
                sortOrderMap = new Dictionary<ButtonEngravingOption, int>()
                    { { ButtonEngravingOption.Unknown, 1 },
                        {ButtonEngravingOption.None, 2 },
                        {ButtonEngravingOption.TextOnly, 3},
                        {ButtonEngravingOption.TextAndIcon, 4},
                        {ButtonEngravingOption.IconOnly, 5},
                        {ButtonEngravingOption.LargeIcon, 6}
                    };
            }

            return sortOrderMap[type];
        }
        public static String GetEnumString(this ButtonEngravingOption engravingOption)
        {
            string retString = string.Empty;
            // Unknown, and any option without a case, falls through with no match and returns the
            // empty string set above.
            switch (engravingOption)
            {
                case ButtonEngravingOption.None:
                case ButtonEngravingOption.TextOnly:
                    retString = BelridorEnum.GetValueString(engravingOption);
                    break;
                case ButtonEngravingOption.TextAndIcon:
                case ButtonEngravingOption.IconOnly:
                case ButtonEngravingOption.LargeIcon:
                    retString = BelridorEnum.GetValueString(engravingOption);
                    break;
            }
            return retString;
        }
        #endregion
    }
}
