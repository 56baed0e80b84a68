/*
 * Pairs the link a combo box shows as selected with the wrapper that supplies its choices.
 * ConditionItems calls GetItems on every read, so the list is built anew each time the binding
 * asks for it.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class ConditionComboDisplayObject
    {
        private readonly IConditionObjectWrapper itemsGeneratorWrapper;

        public ConditionComboDisplayObject(ConditionObjectWrapper selectedItem, IConditionObjectWrapper itemsGeneratorWrapper)
        {
            this.SelectedConditionItem = selectedItem;
            this.itemsGeneratorWrapper = itemsGeneratorWrapper;
        }

        public ConditionObjectWrapper SelectedConditionItem { get; private set; }

        public List<IConditionObjectWrapper> ConditionItems
        {
            get { return itemsGeneratorWrapper.GetItems(); }
        }
    }
}
