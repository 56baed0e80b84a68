/*
 * Shared base for zone-type condition generators. Called with a ConditionType, it lists zones from
 * every templated and non-templated area whose control type is in possibleControlTypes. Any other
 * argument is passed to the base Generate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public abstract class ZoneConditionGenerator<T> : ConditionGeneratorBase<T> where T : Singleton<T>
    {
        /// <summary>
        /// Each derived constructor must fill this array. Generate calls Contains on it, which
        /// throws if it is still null.
        /// </summary>
        protected ControlType[] possibleControlTypes;

        public override List<ConditionObjectWrapper> Generate(object item)
        {
            if (item is ConditionType)
            {
                return (from area in RootArea.GetAllTemplatesAndNonTemplatedAreas()
                        from i in area.ObservableZones
                        where possibleControlTypes.Contains(i.ControlType)
                        select new ConditionObjectWrapper(i, ConditionType)).ToList();
            }

            return base.Generate(item);
        }


        /// <summary>
        /// Derived generators pass their own ConditionType here and then set possibleControlTypes,
        /// for example to Motor or ReceptacleOutlet.
        /// </summary>
        protected ZoneConditionGenerator(ConditionType conditionType) : base(conditionType)
        {
        }
    }
}
