/*
 * Operand value source for enum-valued conditions. A chosen value is stored as its underlying
 * number, so an enum member with value 3 becomes 3u.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Reference object wrapper of Evaluation objects with Enum value type
    /// </summary>
    internal class EnumBasedConditionOperand : ConditionOperandValueBase
    {
        public EnumBasedConditionOperand(IList<Object> items)
            : base(items)
        {}

        #region ConditionOperandValueBase Members
        public override uint ToOperandValue(object valueObject)
        {
            return Convert.ToUInt32(valueObject);
        }
        #endregion
    }
}
