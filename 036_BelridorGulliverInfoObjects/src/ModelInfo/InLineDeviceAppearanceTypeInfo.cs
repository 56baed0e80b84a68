/*
 * Builds, once per enum index, the list of inline-device appearance types that a source appearance
 * type can be remapped to, and keeps it in the shared model-info cache. Fetch maps the numeric id
 * to an enum name and stores it in the private backing field. DBFetch runs
 * FetchInLineDeviceComponentNumberMap with that name, and InitializeFromDatabase collects the
 * distinct target names from every row. DBFetch then appends one ButtonMappingInfo per target to
 * the inherited buttonMappingInfoList, so the reader fill must finish before the mapping loop
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;


namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class InLineDeviceAppearanceTypeInfo : AppearanceTypeInfo
    {
        // This contains targetappearancetypes as
        // derived from the inline device component number map
        // viz. only those modelappearancetypes to which the
        // associated source appearance type can be reassigned.
        private List<string> targetAppearanceTypes;
        private string modelAppearanceTypeInfoId;

        private InLineDeviceAppearanceTypeInfo() : base( ModelInfoObjectType.InlineDeviceAppearanceInfo )
        { }

        public string ModelAppearanceTypeInfoId
        {
            get
            {
                return modelAppearanceTypeInfoId;
            }
        }
        /// <summary>
        /// The id indexes the array Enum.GetNames returns for ModelAppearanceType.InLineDevice, so
        /// an id outside that range throws IndexOutOfRangeException. The new object is cached under
        /// the same id even if no targets were found.
        /// </summary>
        public static InLineDeviceAppearanceTypeInfo Fetch( uint id )
        {
            // Each modelappearancetypeinfo object is identified by a source
            // text value (derived from the modelappearancetype enum)
            // and an Id or Type with which this info is associated
            // - i.e. button or led or btngrp or ledgrp
            string modelAppearanceValue = Enum.GetNames( typeof( ModelAppearanceType.InLineDevice ) )[id];
            InLineDeviceAppearanceTypeInfo info = ( InLineDeviceAppearanceTypeInfo )ModelInfoController.GetController().ModelInfoObjectCache
                                                                                                .Get( ModelInfoObjectType.InlineDeviceAppearanceInfo, id );

            if ( info == null )
            {
                info = new InLineDeviceAppearanceTypeInfo();
                info.modelAppearanceTypeInfoId = modelAppearanceValue;
                info.Id = id;
                info.DBFetch( modelAppearanceValue );
                ModelInfoController.GetController().ModelInfoObjectCache.Add( info );
            }

            return info;
        }

        /// <summary>
        /// Drains the whole result set, so the caller must not call Read beforehand. With no rows
        /// the list stays empty and DBFetch creates no mappings.
        /// </summary>
        protected override void InitializeFromDatabase( IBelridorDataReader reader )
        {
            targetAppearanceTypes = new List<string>();

            while ( reader.Read() )
            {
                targetAppearanceTypes.Add( reader.GetString( "TARGETMODELAPPEARANCEVALUE" ) );
            }

            targetAppearanceTypes = targetAppearanceTypes.Distinct().ToList();
        }

        protected void DBFetch( string modelAppearanceValue )
        {
            using (IDBProvider m_DBProvider = DataAccessManager.NewModelInfoProvider("FetchInLineDeviceComponentNumberMap", true))
            {
                m_DBProvider.Add("@SOURCEMODELAPPEARANCEVALUE", modelAppearanceValue);

                IBelridorDataReader reader = m_DBProvider.ExecuteReader();
                InitializeFromDatabase(reader);
            }

            // The same trimmed value is used as the list key and passed to CreateNew. Names that
            // differ only by surrounding spaces survive Distinct and yield two entries with the
            // same key.
            foreach (string targetType in this.targetAppearanceTypes)
            {
                ButtonMappingInfo buttonMapping = new ButtonMappingInfo();
                // skipping the fetch, and just creating a new mapping
                // that indicates that we don't care which Target button, if any, is mapped to this source button
                buttonMapping = ButtonMappingInfo.CreateNew(targetType.Trim(), this.ModelAppearanceTypeInfoId);
                this.buttonMappingInfoList.Add(new KeyValuePair<string, ButtonMappingInfo>(targetType.Trim(), buttonMapping));
            }
        }
    }
}
