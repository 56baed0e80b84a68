/*
 * Supplies the design actions shown in the action selector, taken from the current product's
 * action list but without DefineLights when no usable smart lamp model exists.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Design
{
	public class DesignActionSelectorViewModel : ActionSelectorViewModel<DesignAction>
	{
        public override IList<DesignAction> ActionOptions
        {
            get
            {
                var actionList = DesignAction.ValuesForCurrentProduct();
                // DefineLights is kept only if at least one filtered smart lamp model is not
                // obsolete; an empty lamp list also removes it. The list is rebuilt on every read
                // of the property.
                if(actionList.Contains(DesignAction.DefineLights))
                {
                    bool available = ProductInfoHelper.FilteredSmartLampInfos.Any(fp => fp.ModelInfo.IsObsolete is false);
                    if(!available)
                    {
                        actionList.Remove(DesignAction.DefineLights);
                    }
                }
                return actionList;
            }
        }
    }
}
