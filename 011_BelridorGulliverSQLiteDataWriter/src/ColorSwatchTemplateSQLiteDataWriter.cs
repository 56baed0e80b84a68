/*
 * Maps a colour swatch template to the ColorSwatchTemplate table: its identity, sort order and
 * name, plus the colour values CIE1931X, CIE1931Y, Vibrancy, GUIAutoVibrancy and CCT. The writer
 * is a lazily created singleton whose private constructor leaves Instance as the only way to
 * obtain it. GetDataDictionary returns an empty dictionary for null or any other record type.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class ColorSwatchTemplateSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new();
        private static ColorSwatchTemplateSQLiteDataWriter instance;
        public static ColorSwatchTemplateSQLiteDataWriter Instance
        {
            get
            {
                // The unlocked test skips locking after creation; the locked one stops two
                // simultaneous first callers from each building a writer.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new ColorSwatchTemplateSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Declared private so that no code outside this class can create a second writer. The
        /// sibling writers declare no constructor.
        /// </summary>
        private ColorSwatchTemplateSQLiteDataWriter()
        {
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable { get { return SQLiteDBInfo.SQLiteTables.ColorSwatchTemplate; } }

		protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
		{
			Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
			ColorSwatchTemplateData colorSwatchTemplateData = dataObject as ColorSwatchTemplateData;
			if (colorSwatchTemplateData != null)
			{
				dataDictionary.Add(ColorSwatchTemplateTableColumns.ObjectID.ToString(), colorSwatchTemplateData.ObjectID);
				dataDictionary.Add(ColorSwatchTemplateTableColumns.SortOrder.ToString(), colorSwatchTemplateData.SortOrder);
				dataDictionary.Add(ColorSwatchTemplateTableColumns.Name.ToString(), colorSwatchTemplateData.Name);
				// CIE1931X and CIE1931Y hold the swatch's chromaticity coordinates in the CIE 1931
				// colour space and are written unchanged beside Vibrancy and CCT.
				dataDictionary.Add(ColorSwatchTemplateTableColumns.CIE1931X.ToString(), colorSwatchTemplateData.CIE1931X);
				dataDictionary.Add(ColorSwatchTemplateTableColumns.CIE1931Y.ToString(), colorSwatchTemplateData.CIE1931Y);
				dataDictionary.Add(ColorSwatchTemplateTableColumns.Vibrancy.ToString(), colorSwatchTemplateData.Vibrancy);
				dataDictionary.Add(ColorSwatchTemplateTableColumns.GUIAutoVibrancy.ToString(), colorSwatchTemplateData.GUIAutoVibrancy);
				dataDictionary.Add(ColorSwatchTemplateTableColumns.CCT.ToString(), colorSwatchTemplateData.CCT);
			}
			return dataDictionary;
		}
	}
}
