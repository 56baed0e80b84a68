/*
 * Maps a condition to a record of its evaluation operator, condition type, its first operand as an
 * object id, object type and property, and a second operand value that the condition itself
 * computes for the processor.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;


namespace Belridor.Gulliver.DataProviderObjects
{
    public class AcpmConditionData : DataObjectBase
    {
        #region Members

        private Condition condition;

        #endregion Members

        #region Constructors

        public AcpmConditionData(IDomainObject domainObject) : base(domainObject)
        {
            condition = domainObject as Condition;
        }

        #endregion Constructors

        #region Properties

        public long EvaluationOperator => (long)condition.EvaluationOperator;
        /// <summary>
        /// A first operand that is null or not a ProjectDomainObjectBase gives id 0 through the
        /// `as` cast.
        /// </summary>
        public long FirstOperandDatabaseObject => GetDefaultID(condition.FirstOperandObject as ProjectDomainObjectBase);
        /// <summary>
        /// A first operand that is null or not a ProjectDomainObjectBase gives type 0 through the
        /// `as` cast.
        /// </summary>
        public long FirstOperandDatabaseObjectType => GetDefaultObjectType(condition.FirstOperandObject as ProjectDomainObjectBase);
        public long FirstOperandProperty => (long)condition.FirstOperandProperty;
        public long SecondOperand => condition.CalculateProcessorValueForSecondOperand();
        public long ConditionType => condition.ConditionType.EnumValue;
        #endregion

        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    condition = null;
                }

                base.Dispose(disposing);
            }
        }

        #endregion Methods
    }
}
