/*
 * Reads one load-state parameter row into typed properties. The constructor hands the reader to
 * the base class, and InitializeFromDatabase lets the base fill its shared columns before reading
 * this record's colour, level and timing columns by name. The colour coordinates, vibrancy, swatch
 * template, warm-dim curve and CCT are read with GetUInt32 into nullable properties. Intensity,
 * fade and delay use the not-null accessor.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.DBDataProviders
{
    public class GoToLoadStateParameterDBData : ProcessorDBDataBase
    {
        /// <summary>
        /// The constructor only passes the reader to the base class. The properties are assigned in
        /// InitializeFromDatabase, not here.
        /// </summary>
        public GoToLoadStateParameterDBData(IBelridorDataReader reader) : base(reader)
        { }

        /// <summary>
        /// Nullable properties are paired with GetUInt32 and non-nullable ones with
        /// GetNotNullUInt32. If a column's nullability changes, the property type and the accessor
        /// must change together.
        /// </summary>
        public uint? CIE1931X { get; private set; }
        public uint? CIE1931Y { get; private set; }
        public uint? Vibrancy { get; private set; }
        public uint Intensity { get; private set; }
        public uint? ColorSwatchTemplateID { get; private set; }
        public uint Fade { get; private set; }
        public uint Delay { get; private set; }
        public uint? WarmDimCurveID { get; private set; }
        public uint? CCT { get; private set; }
        public bool GUIAutoVibrancy { get; private set; }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // initialize the data from the DB tables in lower base classes
            base.InitializeFromDatabase(reader);

            // initialize the data from the DB tables in this class
            this.CIE1931X = reader.GetUInt32(GoToLoadStateParameterTableColumns.CIE1931X.ToString());
            // Each column is looked up by its enum member's name, so renaming a
            // GoToLoadStateParameterTableColumns member changes which column is read.
            this.CIE1931Y = reader.GetUInt32(GoToLoadStateParameterTableColumns.CIE1931Y.ToString());
            this.Vibrancy = reader.GetUInt32(GoToLoadStateParameterTableColumns.Vibrancy.ToString());
            this.Intensity = reader.GetNotNullUInt32(GoToLoadStateParameterTableColumns.Intensity.ToString());
            this.ColorSwatchTemplateID = reader.GetUInt32(GoToLoadStateParameterTableColumns.ColorSwatchTemplateID.ToString());
            this.Fade = reader.GetNotNullUInt32(GoToLoadStateParameterTableColumns.Fade.ToString());
            this.Delay = reader.GetNotNullUInt32(GoToLoadStateParameterTableColumns.Delay.ToString());
            this.WarmDimCurveID = reader.GetUInt32(GoToLoadStateParameterTableColumns.WarmDimCurveID.ToString());
            this.CCT = reader.GetUInt32(GoToLoadStateParameterTableColumns.CCT.ToString());
            // GUIAutoVibrancy is the only flag in this record and is read with GetBool.
            this.GUIAutoVibrancy = reader.GetBool(GoToLoadStateParameterTableColumns.GUIAutoVibrancy.ToString());
        }
    }
}
