/*
 * Represents a template preset, which itself carries only an id and a description key and reaches
 * its assignments through a query run on first access. Fetch returns the cached preset for an id
 * or loads it with DBFetch, and caches it only when a row was found. The assignment list is filled
 * through TemplatePresetAssignmentInfo.CreateNew, so assignments already in the cache are reused
 * instead of rebuilt.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class TemplatePresetInfo : ReferenceInfoObjectBase
    {
        private List< TemplatePresetAssignmentInfo > templatePresetAssignmentInfos;



        private TemplatePresetInfo() : base( ReferenceInfoObjectType.TemplatePresetInfo )
        {
        }

        public ReadOnlyCollection< TemplatePresetAssignmentInfo > TemplatePresetAssignmentInfos
        {
            get
            {
                // Null marks the list as not loaded; an empty result still leaves a non-null list,
                // so the query is not repeated.
                if ( templatePresetAssignmentInfos == null )
                {
                    templatePresetAssignmentInfos = new List<TemplatePresetAssignmentInfo>();
                    using ( IDBProvider provider = DataAccessManager.NewReferenceInfoProvider( "sel_TmplPresetAsnmtByTmplPreset", true ) )
                    {
                        provider.Add( "@InpTemplatePresetInfoID", Id );
                        IBelridorDataReader reader = provider.ExecuteReader();
                        while ( reader.Read() )
                        {
                            // These are shared cache instances, so
                            // TemplatePresetAssignmentInfo.Fetch returns the same object for the
                            // same id.
                            templatePresetAssignmentInfos.Add( TemplatePresetAssignmentInfo.CreateNew( reader ) );
                        }
                    }
                }
                return templatePresetAssignmentInfos.AsReadOnly();
            }
        }

        public static TemplatePresetInfo Fetch( uint id )
        {
            TemplatePresetInfo templatePresetInfo =
                (TemplatePresetInfo)
                    ReferenceInfoObjectCache.GetCache().Cache.Get( ReferenceInfoObjectType.TemplatePresetInfo, id );
            if ( templatePresetInfo == null )
            {
                templatePresetInfo = new TemplatePresetInfo();
                templatePresetInfo.DBFetch( id );
                // An id with no row leaves Id unset by DBFetch; the object is dropped, null is
                // returned and the miss is not cached.
                if ( !templatePresetInfo.HasValidId )
                {
                    templatePresetInfo = null;
                }
                else
                {
                    // Add it to the shared object cache if it's valid!
                    ReferenceInfoObjectCache.GetCache().Cache.Add( templatePresetInfo );
                }
            }
            return templatePresetInfo;
        }

        protected void DBFetch( uint id )
        {
            using ( IDBProvider provider = DataAccessManager.NewReferenceInfoProvider( "sel_TemplatePresetInfo", true ) )
            {
                provider.Add( "@InpTemplatePresetInfoID", id );
                IBelridorDataReader reader = provider.ExecuteReader();
                // Only the first row is read; with no row, InitializeFromDatabase is skipped and
                // Id stays unset.
                if ( reader.Read() )
                {
                    InitializeFromDatabase( reader );
                }
            }
        }

        protected override void InitializeFromDatabase( IBelridorDataReader reader )
        {
            // Only the id and description are read; assignments are loaded separately through
            // TemplatePresetAssignmentInfos.
            Id = reader.GetNotNullUInt32( "TemplatePresetInfoID" );
            DescriptionStringKey = reader.GetNotNullI18NStringKey( "DescriptionStringKey", "DescriptionStringID" );
        }
    }
}
