/*
 * Daylight rows are numbered entries whose Name is a localized label followed by the number, so
 * row 3 reads as that label, a space, then 3. Two shared rows, one for no daylighting and one for
 * in-fixture daylighting, are made on first request. Their constructor-built names are then
 * replaced by their own localized strings. Names are read from the localizer once, when each row
 * is created.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    public class DaylightRow
    {
        private static DaylightRow noDaylightRow = null;

        private static DaylightRow inFixtureDaylightRow = null;

        public DaylightRow(uint rowNumber)
        {
            RowNumber = rowNumber;
            Name = string.Format("{0} {1}", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DAYROW004), rowNumber);
        }

        /// <summary>
        /// Both shared rows use RowNumber 0, so tell them apart by reference or by Name, not by
        /// RowNumber.
        /// </summary>
        public static DaylightRow GetNoDaylightRow()
        {
            if (noDaylightRow == null)
            {
                noDaylightRow = new DaylightRow(0) { Name = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DAYROW000) };
            }

            return noDaylightRow;
        }

        public static DaylightRow GetInFixtureDaylightRow()
        {
            if (inFixtureDaylightRow == null)
            {
                inFixtureDaylightRow = new DaylightRow(0) { Name = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.INFIXTUREDAYROW) };
            }

            return inFixtureDaylightRow;
        }

        public uint RowNumber { get; private set; }
        public string Name { get; private set; }
    }
}
