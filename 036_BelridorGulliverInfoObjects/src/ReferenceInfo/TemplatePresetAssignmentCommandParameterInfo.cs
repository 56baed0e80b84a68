/*
 * Holds one command parameter of a template preset assignment, built from a reference database
 * row. The private constructor is called only from CreateNew, which looks up the row's id in the
 * shared reference cache and builds, initialises and caches a new object only when none is found.
 * The owning assignment is kept as a lazy reference by id and is resolved through
 * TemplatePresetAssignmentInfo.Fetch when it is first read.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class TemplatePresetAssignmentCommandParameterInfo : ReferenceInfoObjectBase
    {
        private AssignmentCommandParameterType assignmentCommandParameterType;
        /// <summary>
        /// Holds the assignment id from the row and TemplatePresetAssignmentInfo.Fetch, so reading
        /// a parameter row does not also load its assignment.
        /// </summary>
        private ReferenceLazyLoad<uint, ReferenceInfoObjectType, TemplatePresetAssignmentInfo> templatePresetAssignmentInfo;
        private bool useTemplateValues;
        private uint value;



        private TemplatePresetAssignmentCommandParameterInfo() : base( ReferenceInfoObjectType.TemplatePresetAssignmentCommandParameterInfo )
        {
        }

        public AssignmentCommandParameterType AssignmentCommandParameterType
        {
            get { return assignmentCommandParameterType; }
        }



        public TemplatePresetAssignmentInfo TemplatePresetAssignmentInfo
        {
            get
            {
                // The lazy field is assigned in InitializeFromDatabase; on an object where it was
                // never assigned, the property returns null instead of throwing.
                if ( templatePresetAssignmentInfo == null )
                {
                    return null;
                }
                return templatePresetAssignmentInfo.Value;
            }
        }

        public bool UseTemplateValues
        {
            get { return useTemplateValues; }
        }

        public uint Value
        {
            get { return value; }
        }


        internal static TemplatePresetAssignmentCommandParameterInfo CreateNew( IBelridorDataReader reader )
        {
            // The id column is read here for the cache key and again in InitializeFromDatabase. On
            // a cache hit the cached object is returned and the rest of the row is ignored, so
            // every row with the same id maps to one shared instance.
            TemplatePresetAssignmentCommandParameterInfo templatePresetAssignmentCommandParameterInfo =
                (TemplatePresetAssignmentCommandParameterInfo)
                    ReferenceInfoObjectCache.GetCache().Cache.Get( ReferenceInfoObjectType.TemplatePresetAssignmentCommandParameterInfo,
                                                                   reader.GetNotNullUInt32(
                                                                       "TmplPresetAsnmtCmdParamInfoID" ) );
            if ( templatePresetAssignmentCommandParameterInfo == null )
            {
                templatePresetAssignmentCommandParameterInfo = new TemplatePresetAssignmentCommandParameterInfo();
                templatePresetAssignmentCommandParameterInfo.InitializeFromDatabase( reader );
                // Add receives only the object, so InitializeFromDatabase must run first to set
                // its Id.
                ReferenceInfoObjectCache.GetCache().Cache.Add( templatePresetAssignmentCommandParameterInfo );
            }
            return templatePresetAssignmentCommandParameterInfo;
        }

        
        protected override void InitializeFromDatabase( IBelridorDataReader reader )
        {
            Id = reader.GetNotNullUInt32( "TmplPresetAsnmtCmdParamInfoID" );
            templatePresetAssignmentInfo = new ReferenceLazyLoad<uint, ReferenceInfoObjectType, TemplatePresetAssignmentInfo>( reader.GetNotNullUInt32( "TemplatePresetAssignmentInfoID" ), TemplatePresetAssignmentInfo.Fetch );
            // The stored integer is cast straight to AssignmentCommandParameterType, with no check
            // that it names a defined member.
            assignmentCommandParameterType = (AssignmentCommandParameterType)reader.GetNotNullUInt32( "AssignmentCommandParameterType" );
            useTemplateValues = reader.GetBool( "UseTemplateValue" );
            value = reader.GetNotNullUInt32( "Value" );
            DescriptionStringKey = reader.GetNotNullI18NStringKey( "DescriptionStringKey", "DescriptionStringID" );
        }

        

    }
}
