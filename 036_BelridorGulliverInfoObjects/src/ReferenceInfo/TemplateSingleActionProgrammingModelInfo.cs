/*
 * Describes the single-action button programming model template. It holds a main template preset,
 * an optional double-tap preset, double-tap and held-button settings, and the LED settings of its
 * base class. Objects are built only through CreateNew, which TemplateProgrammingModelInfo.Fetch
 * calls with a row whose type is SingleAction; the cache is checked by the row's id first. Both
 * preset references are lazy and exist only when their columns are not null, so either preset
 * property can return null.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class TemplateSingleActionProgrammingModelInfo : TemplateProgrammingModelInfo
    {
        private bool allowDoubleTap;
        private HeldButtonActionType heldButtonAction;
        private bool stopQedShadeIfMoving;
        /// <summary>
        /// Null when the row's DoubleTapTemplatePresetInfoID column is null; otherwise resolved
        /// through TemplatePresetInfo.Fetch on first read.
        /// </summary>
        private ReferenceLazyLoad<uint, ReferenceInfoObjectType, TemplatePresetInfo> templateDoubleTapPresetInfo;
        private ReferenceLazyLoad<uint, ReferenceInfoObjectType, TemplatePresetInfo> templatePresetInfo;



        private TemplateSingleActionProgrammingModelInfo() : base ( ReferenceInfoObjectType.TemplateSingleActionProgrammingModelInfo, TemplateProgramingModelInfoType.SingleAction )
        {
        }

        public bool AllowDoubleTap
        {
            get { return allowDoubleTap; }
        }

        public HeldButtonActionType HeldButtonAction
        {
            get { return heldButtonAction; }
        }

        public bool StopQedShadeIfMoving
        {
            get { return stopQedShadeIfMoving; }
        }

        public TemplatePresetInfo TemplateDoubleTapPresetInfo
        {
            get
            {
                // A null field means the row had no double-tap preset; the property passes that on
                // as null.
                if ( templateDoubleTapPresetInfo == null )
                {
                    return null;
                }
                return templateDoubleTapPresetInfo.Value;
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


        internal static TemplateSingleActionProgrammingModelInfo CreateNew( IBelridorDataReader reader )
        {
            TemplateSingleActionProgrammingModelInfo templateSingleActionProgrammingModelInfo =
                (TemplateSingleActionProgrammingModelInfo)
                    ReferenceInfoObjectCache.GetCache().Cache.Get( ReferenceInfoObjectType.TemplateSingleActionProgrammingModelInfo,
                                                                   reader.GetNotNullUInt32(
                                                                       "TemplateProgrammingModelInfoID" ) );
            // A cached model with the same TemplateProgrammingModelInfoID is returned as it is,
            // and the rest of the row is not read.
            if ( templateSingleActionProgrammingModelInfo == null )
            {
                templateSingleActionProgrammingModelInfo = new TemplateSingleActionProgrammingModelInfo();
                templateSingleActionProgrammingModelInfo.InitializeFromDatabase( reader );
                ReferenceInfoObjectCache.GetCache().Cache.Add( templateSingleActionProgrammingModelInfo );
            }
            return templateSingleActionProgrammingModelInfo;
        }

        
        protected override void InitializeFromDatabase( IBelridorDataReader reader )
        {
            Id = reader.GetNotNullUInt32( "TemplateProgrammingModelInfoID" );
            // The nullable read only tests for a value; inside the branch the id is read again
            // with GetNotNullUInt32. A null column leaves templatePresetInfo null, so no reference
            // is created.
            if ( reader.GetUInt32( "TemplatePresetInfoID" ).HasValue )
            {
                templatePresetInfo = new ReferenceLazyLoad<uint, ReferenceInfoObjectType, TemplatePresetInfo>( reader.GetNotNullUInt32( "TemplatePresetInfoID" ), TemplatePresetInfo.Fetch );
            }
            // Same test for the double-tap preset: no reference is created for a null column.
            if ( reader.GetUInt32( "DoubleTapTemplatePresetInfoID" ).HasValue )
            {
                templateDoubleTapPresetInfo = new ReferenceLazyLoad<uint, ReferenceInfoObjectType, TemplatePresetInfo>( reader.GetNotNullUInt32( "DoubleTapTemplatePresetInfoID" ),
                                                                                                                         TemplatePresetInfo.Fetch );
            }
            // LedLogic and HeldButtonAction are unwrapped with Value, which throws
            // InvalidOperationException on a null column, so these columns must hold a value for
            // every row.
            ledLogic = (LedLogicType)reader.GetUInt32( "LedLogic" ).Value;
            // This field and ledLogic belong to the base class and are set directly through its
            // protected fields.
            useReverseLedLogic = reader.GetBool( "UseReverseLedLogic" );
            allowDoubleTap = reader.GetBool( "AllowDoubleTap" );
            heldButtonAction = (HeldButtonActionType)reader.GetUInt32( "HeldButtonAction" ).Value;
            stopQedShadeIfMoving = reader.GetBool( "StopQedShadeIfMoving" );
            // No description column is read for this model; the key is set to the default of
            // I18NStringKey.
            DescriptionStringKey = default( I18NStringKey );
        }

        
    }
}
