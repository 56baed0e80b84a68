/*
 * Operand value source whose possible values are domain objects only. A chosen value is stored as
 * the object's Id.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    /// <summary>
    /// This class store DomainObject list of Evaluation operand object wrapper list of second operator value type
    /// </summary>
    internal class DomainObjectBasedConditionOperand : ConditionOperandValueBase
    {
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
                // Any value that is not a ProjectDomainObjectBase, including null, is rejected
                // with NotSupportedException. Lists given to this type must therefore hold only
                // domain objects for GetDefautValue to succeed.
                throw new NotSupportedException("This function can only convert domain objects to second operand value");
            }
        }
        #endregion

        public DomainObjectBasedConditionOperand(IList<Object> listOfPossibleValues) :base(listOfPossibleValues)
        {}
    }
}
