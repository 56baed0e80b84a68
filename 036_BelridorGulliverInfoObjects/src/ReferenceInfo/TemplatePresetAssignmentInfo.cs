/*
 * Represents one assignment inside a template preset: a command type, a control type, its parent
 * preset and its list of command parameters. Objects enter the shared reference cache either from
 * a row already read (CreateNew, used when a preset lists its assignments) or by id (Fetch, which
 * runs its own query through DBFetch). The parent preset is a lazy reference by id. The parameter
 * list is queried the first time its property is read and is then kept for the object's lifetime.
 * GetTemplateAssignmentCommandParameter searches that list, so calling it also triggers the load.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class TemplatePresetAssignmentInfo : ReferenceInfoObjectBase
    {
        private AssignmentCommandType assignmentCommandType;
        private ControlType controlType;
        /// <summary>
        /// Stays null until TemplatePresetAssignmentCommandParamaterInfos is first read; after that
        /// it is never reset.
        /// </summary>
        private List< TemplatePresetAssignmentCommandParameterInfo > templatePresetAssignmentCommandParamaterInfos;
        private ReferenceLazyLoad<uint, ReferenceInfoObjectType, TemplatePresetInfo> templatePresetInfo;



        private TemplatePresetAssignmentInfo() : base( ReferenceInfoObjectType.TemplatePresetAssignmentInfo )
        {
        }

        public AssignmentCommandType AssignmentCommandType
        {
            get { return assignmentCommandType; }
        }

        public ControlType ControlType
        {
            get { return controlType; }
        }

        public ReadOnlyCollection< TemplatePresetAssignmentCommandParameterInfo > TemplatePresetAssignmentCommandParamaterInfos
        {
            get
            {
                // Null means the list is not loaded yet. An assignment with no parameters leaves
                // an empty list, which is not null, so the query runs only once either way.
                if ( templatePresetAssignmentCommandParamaterInfos == null )
                {
                    templatePresetAssignmentCommandParamaterInfos = new List<TemplatePresetAssignmentCommandParameterInfo>();
                    // The using block disposes the provider after all rows have been read; the
                    // reader is used only inside it.
                    using ( IDBProvider provider = DataAccessManager.NewReferenceInfoProvider( "sel_CmdParamByTemplPresetAsnmt", true ) )
                    {
                        provider.Add( "@InpTemplatePresetAsnmtInfoID", Id );
                        IBelridorDataReader reader = provider.ExecuteReader();
                        while ( reader.Read() )
                        {
                            // CreateNew returns the cached instance for a parameter id that is
                            // already known, so parameters reached from here and from elsewhere
                            // are the same objects.
                            templatePresetAssignmentCommandParamaterInfos.Add( TemplatePresetAssignmentCommandParameterInfo.CreateNew( reader ) );
                        }
                    }
                }
                // Each read returns a new read-only wrapper over the same list, so callers can't
                // add or remove parameters.
                return templatePresetAssignmentCommandParamaterInfos.AsReadOnly();
            }
        }

        public TemplatePresetInfo TemplatePresetInfo
        {
            get
            {
                if ( templatePresetInfo == null )
                {
                    return null;
                }
                return templatePresetInfo.Value;
            }
        }



        public static TemplatePresetAssignmentInfo CreateNew( IBelridorDataReader reader )
        {
            // Cache first: on a hit for the row's id, the cached object is returned and the row's
            // other columns are not read.
            TemplatePresetAssignmentInfo templatePresetAssignmentInfo =
                (TemplatePresetAssignmentInfo)
                    ReferenceInfoObjectCache.GetCache().Cache.Get( ReferenceInfoObjectType.TemplatePresetAssignmentInfo,
                                                                   reader.GetNotNullUInt32(
                                                                       "TemplatePresetAssignmentInfoID" ) );
            if ( templatePresetAssignmentInfo == null )
            {
                templatePresetAssignmentInfo = new TemplatePresetAssignmentInfo();
                templatePresetAssignmentInfo.InitializeFromDatabase( reader );
                ReferenceInfoObjectCache.GetCache().Cache.Add( templatePresetAssignmentInfo );
            }
            return templatePresetAssignmentInfo;
        }

        public TemplatePresetAssignmentCommandParameterInfo GetTemplateAssignmentCommandParameter( AssignmentCommandParameterType typeToLookFor )
        {
            // Reads through the property, so the first search loads the parameter list. The first
            // match in query order wins: if two parameters share typeToLookFor, the later one is
            // never returned. With no match the result is null.
            foreach ( TemplatePresetAssignmentCommandParameterInfo templatePresetAssignmentCommandParameterInfo in TemplatePresetAssignmentCommandParamaterInfos )
            {
                if ( templatePresetAssignmentCommandParameterInfo.AssignmentCommandParameterType == typeToLookFor )
                {
                    return templatePresetAssignmentCommandParameterInfo;
                }
            }
            return null;
        }

        public static TemplatePresetAssignmentInfo Fetch( uint id )
        {
            TemplatePresetAssignmentInfo templatePresetAssignmentInfo =
                (TemplatePresetAssignmentInfo)
                    ReferenceInfoObjectCache.GetCache().Cache.Get( ReferenceInfoObjectType.TemplatePresetAssignmentInfo, id );
            if ( templatePresetAssignmentInfo == null )
            {
                templatePresetAssignmentInfo = new TemplatePresetAssignmentInfo();
                templatePresetAssignmentInfo.DBFetch( id );
                // DBFetch sets Id only when the query returns a row. An unknown id therefore
                // leaves the object without a valid Id; it is discarded and null is returned.
                // Nothing is cached for that id, so a later Fetch queries again.
                if ( !templatePresetAssignmentInfo.HasValidId )
                {
                    templatePresetAssignmentInfo = null;
                }
                else
                {
                    // Add it to the shared object cache if it's valid!
                    ReferenceInfoObjectCache.GetCache().Cache.Add( templatePresetAssignmentInfo );
                }
            }
            return templatePresetAssignmentInfo;
        }

        protected void DBFetch( uint id )
        {
            using ( IDBProvider provider = DataAccessManager.NewReferenceInfoProvider( "sel_TmplPresetAssignmentInfo", true ) )
            {
                provider.Add( "@InpTemplatePresetAsnmtInfoID", id );
                IBelridorDataReader reader = provider.ExecuteReader();
                // Only the first row is used; any further rows are ignored.
                if ( reader.Read() )
                {
                    InitializeFromDatabase( reader );
                }
            }
        }

        protected override void InitializeFromDatabase( IBelridorDataReader reader )
        {
            Id = reader.GetNotNullUInt32( "TemplatePresetAssignmentInfoID" );
            assignmentCommandType = (AssignmentCommandType)reader.GetNotNullUInt32( "AssignmentCommandType" );
            controlType = (ControlType)reader.GetNotNullUInt32( "ControlType" );
            // The parent preset is not loaded here; TemplatePresetInfo.Fetch runs only when
            // TemplatePresetInfo is first read.
            templatePresetInfo = new ReferenceLazyLoad<uint, ReferenceInfoObjectType, TemplatePresetInfo>( reader.GetNotNullUInt32( "TemplatePresetInfoID" ), TemplatePresetInfo.Fetch );
            DescriptionStringKey = reader.GetNotNullI18NStringKey( "DescriptionStringKey", "DescriptionStringID" );
        }
    }
}
