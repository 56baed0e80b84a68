/*
 * Describes the single-scene-raise programming model template, which adds one optional template
 * preset to the base class. TemplateProgrammingModelInfo.Fetch calls CreateNew for rows whose type
 * is SingleSceneRaise. CreateNew returns the cached object for the row's id, or else builds one
 * from the row and adds it to the cache. The preset is a lazy reference, present only when its
 * column holds a value.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class TemplateSingleSceneRaiseProgrammingModelInfo : TemplateProgrammingModelInfo
    {
        /// <summary>
        /// Stays null for a row with a null TemplatePresetInfoID; otherwise the preset is resolved
        /// through TemplatePresetInfo.Fetch when first read.
        /// </summary>
        private ReferenceLazyLoad<uint, ReferenceInfoObjectType, TemplatePresetInfo> templatePresetInfo;



        private TemplateSingleSceneRaiseProgrammingModelInfo() : base ( ReferenceInfoObjectType.TemplateSingleSceneRaiseProgrammingModelInfo, TemplateProgramingModelInfoType.SingleSceneRaise )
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


        internal static TemplateSingleSceneRaiseProgrammingModelInfo CreateNew( IBelridorDataReader reader )
        {
            TemplateSingleSceneRaiseProgrammingModelInfo templateSingleSceneRaiseProgrammingModelInfo =
                (TemplateSingleSceneRaiseProgrammingModelInfo)
                    ReferenceInfoObjectCache.GetCache().Cache.Get( ReferenceInfoObjectType.TemplateSingleSceneRaiseProgrammingModelInfo,
                                                                   reader.GetNotNullUInt32(
                                                                       "TemplateProgrammingModelInfoID" ) );
            // Only a cache miss reads the remaining columns; a hit returns the shared instance
            // unchanged.
            if ( templateSingleSceneRaiseProgrammingModelInfo == null )
            {
                templateSingleSceneRaiseProgrammingModelInfo = new TemplateSingleSceneRaiseProgrammingModelInfo();
                templateSingleSceneRaiseProgrammingModelInfo.InitializeFromDatabase( reader );
                ReferenceInfoObjectCache.GetCache().Cache.Add( templateSingleSceneRaiseProgrammingModelInfo );
            }
            return templateSingleSceneRaiseProgrammingModelInfo;
        }

        protected override void InitializeFromDatabase( IBelridorDataReader reader )
        {
            Id = reader.GetNotNullUInt32( "TemplateProgrammingModelInfoID" );
            // A null column skips the reference, so TemplatePresetInfo then returns null;
            // otherwise the id is read again as non-null.
            if ( reader.GetUInt32( "TemplatePresetInfoID" ).HasValue )
            {
                templatePresetInfo = new ReferenceLazyLoad<uint, ReferenceInfoObjectType, TemplatePresetInfo>( reader.GetNotNullUInt32( "TemplatePresetInfoID" ), TemplatePresetInfo.Fetch );
            }
            // No LED columns are read for this model, so the inherited LED fields keep their
            // defaults; the description key is set to the default of I18NStringKey.
            DescriptionStringKey = default( I18NStringKey );
        }

        
    }
}
