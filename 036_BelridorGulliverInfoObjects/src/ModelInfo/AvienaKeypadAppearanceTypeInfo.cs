/*
 * Builds, once per enum index, the list of keypad appearance types that a source appearance type
 * can be remapped to, and keeps it in the shared model-info object cache. Fetch turns the numeric
 * id into an enum name. DBFetch runs FETCHTRGTCMPNENTNMBRMAPFORKYPD with that name, and
 * InitializeFromDatabase reads every returned row into a distinct list of target names. DBFetch
 * then adds one ButtonMappingInfo per target to the inherited buttonMappingInfoList. The steps
 * must run in this order because the mapping loop reads the list that the reader fill produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;


namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class AvienaKeypadAppearanceTypeInfo : AppearanceTypeInfo
    {
        // This contains targetappearancetypes as
        // derived from the TargetComponentNumberMapForKypd DB object
        // viz. only those modelappearancetypes to which the
        // associated source appearance type can be reassigned.
        private List<string> targetAppearanceTypes;

        private AvienaKeypadAppearanceTypeInfo() : base( ModelInfoObjectType.AvienaTypeInfo )
        {
        }

        public string ModelAppearanceTypeInfoId { get; private set; }

        /// <summary>
        /// The id is used as a position in the array Enum.GetNames returns for
        /// ModelAppearanceType.AvienaKeypad, so an id at or past the number of names throws
        /// IndexOutOfRangeException before the cache is consulted. A freshly built object is cached
        /// under the same id even when the query returned no targets.
        /// </summary>
        public static AvienaKeypadAppearanceTypeInfo Fetch( uint id )
        {
            // Each modelappearancetypeinfo object is identified by a source
            // text value (derived from the modelappearancetype enum)
            // and an Id or Type with which this info is associated
            // - i.e. button or led or btngrp or ledgrp
            string modelAppearanceValue = Enum.GetNames( typeof( ModelAppearanceType.AvienaKeypad ) )[id];
            AvienaKeypadAppearanceTypeInfo info = ( AvienaKeypadAppearanceTypeInfo )ModelInfoController.GetController().ModelInfoObjectCache
                                                                                                       .Get( ModelInfoObjectType.AvienaTypeInfo, id );

            if ( info == null )
            {
                info = new AvienaKeypadAppearanceTypeInfo();
                info.ModelAppearanceTypeInfoId = modelAppearanceValue;
                info.Id = id;
                info.DBFetch( modelAppearanceValue );
                ModelInfoController.GetController().ModelInfoObjectCache.Add( info );
            }

            return info;
        }

        /// <summary>
        /// Reads all rows rather than one, so DBFetch passes the reader without calling Read first.
        /// An empty result leaves an empty list, and then no button mappings are built.
        /// </summary>
        protected override void InitializeFromDatabase( IBelridorDataReader reader )
        {
            targetAppearanceTypes = new List<string>();

            while ( reader.Read() )
            {
                targetAppearanceTypes.Add( reader.GetString( "TARGETMODELAPPEARANCEVALUE" ) );
            }

            // Distinct compares the raw strings, so "A" and "A " both survive here and become two
            // entries with the key "A" once the mapping loop trims them.
            targetAppearanceTypes = targetAppearanceTypes.Distinct().ToList();
        }

        protected void DBFetch( string modelAppearanceValue )
        {
            using (IDBProvider m_DBProvider = DataAccessManager.NewModelInfoProvider( "FETCHTRGTCMPNENTNMBRMAPFORKYPD", true ))
            {
                m_DBProvider.Add( "@SOURCEMODELAPPEARANCEVALUE", modelAppearanceValue );
                IBelridorDataReader reader = m_DBProvider.ExecuteReader();
                InitializeFromDatabase(reader);
            }

            foreach (string targetType in this.targetAppearanceTypes)
            {
                ButtonMappingInfo buttonMapping = ButtonMappingInfo.CreateNew(targetType.Trim(), this.ModelAppearanceTypeInfoId);
                this.buttonMappingInfoList.Add(new KeyValuePair<string, ButtonMappingInfo>(targetType.Trim(), buttonMapping));
            }
        }
    }
}
