/*
 * Maps a range-based condition to a record with the same columns as a plain condition plus a third
 * operand. Both the second and third operand values are computed by the condition itself for the
 * processor, so this class only copies their results.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;


namespace Belridor.Gulliver.DataProviderObjects
{
    public class AcpmRangeBasedConditionData : DataObjectBase
    {
        #region Members

        private RangeBasedCondition rangeBasedCondition;

        #endregion Members

        #region Constructors

        public AcpmRangeBasedConditionData(IDomainObject domainObject) : base(domainObject)
        {
            // The `as` cast leaves the field null for any other domain type, and every property
            // then throws.
            rangeBasedCondition = domainObject as RangeBasedCondition;
        }

        #endregion Constructors

        #region Properties

        public long EvaluationOperator => (long)rangeBasedCondition.EvaluationOperator;
        /// <summary>
        /// A first operand that is null or not a ProjectDomainObjectBase gives id 0 through the
        /// `as` cast.
        /// </summary>
        public long FirstOperandDatabaseObject => GetDefaultID(rangeBasedCondition.FirstOperandObject as ProjectDomainObjectBase);
        /// <summary>
        /// This uses a direct cast, so a non-null operand of another type throws
        /// InvalidCastException instead of giving 0; a null operand still gives type 0.
        /// </summary>
        public long FirstOperandDatabaseObjectType => GetDefaultObjectType((ProjectDomainObjectBase)rangeBasedCondition.FirstOperandObject);
        public long FirstOperandProperty => (long)rangeBasedCondition.FirstOperandProperty;
        public long SecondOperand => rangeBasedCondition.CalculateProcessorValueForSecondOperand();
        public long ConditionType => rangeBasedCondition.ConditionType.EnumValue;
        /// <summary>
        /// Computed on every read, just like SecondOperand.
        /// </summary>
        public long ThirdOperand => rangeBasedCondition.CalculateProcessorValueForThirdOperand();

        #endregion Properties

        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    rangeBasedCondition = null;
                }

                base.Dispose(disposing);
            }
        }

        #endregion Methods
    }
}
