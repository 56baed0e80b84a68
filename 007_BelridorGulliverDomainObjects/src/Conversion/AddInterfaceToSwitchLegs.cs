/*
 * Calls UpdateLoadInterface on every switch leg of a converted project and then saves the project.
 * It skips databases of the HydraRA3, HydraHW and QSS product types, and projects the conversion
 * manager reports as Hydra or already migrated. Loading, the project check and saving go through
 * static delegates so that MockForUnitTesting can replace them.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
 
namespace Belridor.Gulliver.DomainObjects.Conversion
{
    public class AddInterfaceToSwitchLegs
    {
        public static void Convert(GulliverApplicationId softwareApplicationId, ProductType dbProductType, IDBConversionInformation dbConversionInformation)
        {
            //For Hydra projects, no need to convert DB data
            if (dbProductType == ProductType.HydraRA3 || dbProductType == ProductType.HydraHW
                || dbProductType == ProductType.QSS)
                return;

            if (verifyForHydraProject())
                return;
 
            List<IDomainObject> switchLegs = loadAllSwitchLegs();

            // The foreach casts each cached element to SwitchLeg.
            foreach (SwitchLeg switchLeg in switchLegs)
            {
                switchLeg.UpdateLoadInterface();
            }

            // Saves once after all legs are updated, not once per leg.
            projectSave();
        }

        //for mocking
        public static void MockForUnitTesting(Func<bool> mockVerifyForHydraProject, Action mockProjectSave, Func<List<IDomainObject>> mockLoadAllSwitchLegs)
        {
            // A null argument keeps the current delegate. Replacements stay in place for every
            // later Convert call in the process.
            verifyForHydraProject = mockVerifyForHydraProject ?? verifyForHydraProject;
            projectSave = mockProjectSave ?? projectSave;
            loadAllSwitchLegs = mockLoadAllSwitchLegs ?? loadAllSwitchLegs;
        }

        private static Func<bool> verifyForHydraProject = () => ProjectTypeConversionManager.IsHydraProjectOrAlreadyMigratedToHydra();
        private static Action projectSave = () =>
        {
            // Saves first, then disposes the fetched project.
            Project.SaveProject(false, true);
            Project.Fetch().Dispose();
        };
        private static Func<List<IDomainObject>> loadAllSwitchLegs = () =>
            {
                // The loader's result is discarded. It is called for its effect before the switch
                // legs are read from the cache.
                CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.SwitchLeg);
                return Cache.GetCache().GetAll(ObjectType.SwitchLeg);
            };
    }
}
