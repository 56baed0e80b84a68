/*
 * Base for operand value sources. It holds the list of possible values, and each subclass decides
 * how a chosen value becomes the uint stored as an operand.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    public abstract class ConditionOperandValueBase
    {
        public abstract uint ToOperandValue(Object type);

        protected IList<Object> Items { get; set; }
        
        protected ConditionOperandValueBase(IList<Object> listOfValues)
        {
            this.Items = listOfValues;
        }
        /// <summary>
        /// Returns Value of the first item in the list
        /// </summary>
        public virtual uint? GetDefautValue()
        {
            IList<Object> objectList = GetAllPossibleValueList();
            // An empty list yields null instead of a default. Otherwise the first item is
            // converted through the subclass's ToOperandValue, so the default depends on list
            // order.
            if (objectList.Count > 0)
            {
                return this.ToOperandValue(objectList[0]);
            }
            return null;
        }

        public virtual IList<Object> GetAllPossibleValueList()
        {
            return this.Items;
        }
    }
}
