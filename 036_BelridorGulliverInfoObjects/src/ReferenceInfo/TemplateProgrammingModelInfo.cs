/*
 * Base for the button programming model templates. It keeps the LED logic settings and a fixed
 * model type, and its Fetch picks the concrete subclass for a row. Fetch queries by id, reads the
 * type column and hands the same reader to that subclass's CreateNew, which reads the remaining
 * columns and consults the shared cache. The model type is passed in by each subclass constructor,
 * so it always matches the concrete class.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public abstract class TemplateProgrammingModelInfo : ReferenceInfoObjectBase
    {
        /// <summary>
        /// Protected so that subclasses can assign ledLogic and useReverseLedLogic directly while
        /// reading a row in their InitializeFromDatabase.
        /// </summary>
        protected LedLogicType ledLogic;
        private TemplateProgramingModelInfoType programmingModelInfoType;
        protected bool useReverseLedLogic;



        /// <summary>
        /// Each subclass passes its own pair; for example, TemplateSingleActionProgrammingModelInfo
        /// passes SingleAction. ProgrammingModelInfoType has no setter, so the type can't change
        /// afterwards.
        /// </summary>
        protected TemplateProgrammingModelInfo( ReferenceInfoObjectType referenceInfoObjectType, TemplateProgramingModelInfoType programmingModelInfoType ) : base( referenceInfoObjectType )
        {
            this.programmingModelInfoType = programmingModelInfoType;
        }

        public LedLogicType LedLogic
        {
            get { return ledLogic; }
            protected set { ledLogic = value; }
        }

        public TemplateProgramingModelInfoType ProgrammingModelInfoType
        {
            get { return programmingModelInfoType; }
        }

        public bool UseReverseLedLogic
        {
            get { return useReverseLedLogic; }
            protected set { useReverseLedLogic = value; }
        }


        public static TemplateProgrammingModelInfo Fetch( uint id )
        {
            // Fetch does not consult the cache itself, so it runs the query on every call. The
            // cache check happens inside the chosen CreateNew, which returns the existing instance
            // for a known id.
            using ( IDBProvider provider = DataAccessManager.NewReferenceInfoProvider( "sel_TmplProgrammingModelInfo", true ) )
            {
                provider.Add( "@TemplateProgramingModelInfoID", id );
                IBelridorDataReader reader = provider.ExecuteReader();
                if ( reader.Read() )
                {
                    TemplateProgramingModelInfoType type =
                        (TemplateProgramingModelInfoType)reader.GetNotNullUInt32( "TemplProgrammingModelInfoType" );
                    // The row's type column picks the subclass; for example, DefaultAdvanceToggle
                    // creates TemplateAdvanceToggleProgrammingModelInfo. A value not listed here
                    // falls out of the switch and ends at the null return.
                    switch ( type )
                    {
                        case TemplateProgramingModelInfoType.DefaultToggle:
                            return TemplateDefaultToggleProgrammingModelInfo.CreateNew( reader );
                        case TemplateProgramingModelInfoType.MasterLower:
                            return TemplateMasterLowerProgrammingModelInfo.CreateNew( reader );
                        case TemplateProgramingModelInfoType.MasterRaise:
                            return TemplateMasterRaiseProgrammingModelInfo.CreateNew( reader );
                        case TemplateProgramingModelInfoType.SingleAction:
                            return TemplateSingleActionProgrammingModelInfo.CreateNew( reader );
                        case TemplateProgramingModelInfoType.SingleSceneLower:
                            return TemplateSingleSceneLowerProgrammingModelInfo.CreateNew( reader );
                        case TemplateProgramingModelInfoType.SingleSceneRaise:
                            return TemplateSingleSceneRaiseProgrammingModelInfo.CreateNew( reader );
                        case TemplateProgramingModelInfoType.DefaultAdvanceToggle:
                            return TemplateAdvanceToggleProgrammingModelInfo.CreateNew( reader );
                    }
                }
            }
            // Reached when no row matches id, or when the type is not one of the seven handled
            // cases.
            return null;
        }
    }
}
