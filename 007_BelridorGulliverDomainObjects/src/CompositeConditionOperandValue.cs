/*
 * Turns a chosen operand value into the uint stored for a condition whose possible values mix
 * domain objects and plain values. A domain object becomes its Id, and anything else is converted
 * numerically.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using System.Collections;

    /// <summary>
    /// This class store List of Evaluation operand object wrapper list of second operator value type
    /// </summary>
    internal class CompositeConditionOperandValue : ConditionOperandValueBase
    {

        internal CompositeConditionOperandValue(IList<Object> listOfPossibleValues)
            : base(listOfPossibleValues)
        { }

        #region ConditionOperandValueBase Members
        public override uint ToOperandValue(object valueObject)
        {
            ProjectDomainObjectBase domainObject = valueObject as ProjectDomainObjectBase;
            if (domainObject != null)
            {
                return domainObject.Id;
            }
            else
            {
                // Enum members and numbers go through Convert.ToUInt32. A value out of range, such
                // as -1, makes Convert throw.
                return Convert.ToUInt32(valueObject);
            }
        }

        #endregion
    }
}
