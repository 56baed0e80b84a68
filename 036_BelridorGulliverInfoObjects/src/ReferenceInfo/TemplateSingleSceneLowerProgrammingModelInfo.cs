/*
 * Describes the single-scene-lower programming model template, which adds one optional template
 * preset to the base class. TemplateProgrammingModelInfo.Fetch calls CreateNew for rows whose type
 * is SingleSceneLower. CreateNew reuses a cached object with the row's id, or builds one from the
 * row and caches it. The preset is a lazy reference, created only when its column is not null.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class TemplateSingleSceneLowerProgrammingModelInfo : TemplateProgrammingModelInfo
    {
        /// <summary>
        /// Null when the row's TemplatePresetInfoID is null; otherwise resolved through
        /// TemplatePresetInfo.Fetch on first read.
        /// </summary>
        private ReferenceLazyLoad<uint, ReferenceInfoObjectType, TemplatePresetInfo> templatePresetInfo;



        private TemplateSingleSceneLowerProgrammingModelInfo() : base ( ReferenceInfoObjectType.TemplateSingleSceneLowerProgrammingModelInfo, TemplateProgramingModelInfoType.SingleSceneLower )
        {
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


        internal static TemplateSingleSceneLowerProgrammingModelInfo CreateNew( IBelridorDataReader reader )
        {
            TemplateSingleSceneLowerProgrammingModelInfo templateSingleSceneLowerProgrammingModelInfo =
                (TemplateSingleSceneLowerProgrammingModelInfo)
                    ReferenceInfoObjectCache.GetCache().Cache.Get( ReferenceInfoObjectType.TemplateSingleSceneLowerProgrammingModelInfo,
                                                                   reader.GetNotNullUInt32(
                                                                       "TemplateProgrammingModelInfoID" ) );
            // A cache hit returns the existing object and leaves the rest of the row unread.
            if ( templateSingleSceneLowerProgrammingModelInfo == null )
            {
                templateSingleSceneLowerProgrammingModelInfo = new TemplateSingleSceneLowerProgrammingModelInfo();
                templateSingleSceneLowerProgrammingModelInfo.InitializeFromDatabase( reader );
                ReferenceInfoObjectCache.GetCache().Cache.Add( templateSingleSceneLowerProgrammingModelInfo );
            }
            return templateSingleSceneLowerProgrammingModelInfo;
        }

        protected override void InitializeFromDatabase( IBelridorDataReader reader )
        {
            Id = reader.GetNotNullUInt32( "TemplateProgrammingModelInfoID" );
            // The nullable read decides whether a reference is created; the value is then read
            // again as non-null.
            if ( reader.GetUInt32( "TemplatePresetInfoID" ).HasValue )
            {
                templatePresetInfo = new ReferenceLazyLoad<uint, ReferenceInfoObjectType, TemplatePresetInfo>( reader.GetNotNullUInt32( "TemplatePresetInfoID" ), TemplatePresetInfo.Fetch );
            }
            // Unlike the single-action model, no LED columns are read here, so LedLogic and
            // UseReverseLedLogic keep their field defaults. The description key is set to the
            // default of I18NStringKey.
            DescriptionStringKey = default( I18NStringKey );
        }

        
    }
}
