/*
 * Places a temporary RaiseLowerProjectPreference in the cache around each compile, built from the
 * application-level raise/lower preferences. OnBeforeCompile first removes any such objects
 * already cached. Then, only when both level preferences exist, it creates one object with the
 * project as parent, sets its three values and adds it to the cache. OnAfterCompile removes them
 * again, and one static instance is shared through Instance.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public class RaiseLowerProjectPreferenceCompiler : CompilerProcessorBase
    {
        private static RaiseLowerProjectPreferenceCompiler instance = new RaiseLowerProjectPreferenceCompiler();

        public static RaiseLowerProjectPreferenceCompiler Instance => instance;

        public override void OnBeforeCompile()
        {
            RemoveRaiseLowerProjectPreferenceFromCache();
            PreferenceDomainObjectBase lowerLevelPreference = PreferenceManager.Instance.GetPreference(PreferenceInfoType.RaiseLowerLowerLevel, PreferenceTypes.Application);
            PreferenceDomainObjectBase raiseLevelPreference = PreferenceManager.Instance.GetPreference(PreferenceInfoType.RaiseLowerRaiseLevel, PreferenceTypes.Application);
            PreferenceDomainObjectBase raiseLowerDirectionPreference = PreferenceManager.Instance.GetPreference(PreferenceInfoType.RaiseLowerDirection, PreferenceTypes.Application);
            // If either level preference is missing, no object is added and the compile runs
            // without one; a missing direction preference instead falls back to Up.
            if (raiseLevelPreference != null && lowerLevelPreference != null)
            {
                RaiseLowerDirection lowerLevelPreferenceValue = (RaiseLowerDirection)lowerLevelPreference.PreferenceValue;
                RaiseLowerDirection raiseLevelPreferenceValue = (RaiseLowerDirection)raiseLevelPreference.PreferenceValue;
                RaiseLowerDirection raiseLowerDirectionPreferenceValue = raiseLowerDirectionPreference == null ? RaiseLowerDirection.Up : (RaiseLowerDirection)raiseLowerDirectionPreference.PreferenceValue;

                // Each assignment goes through the object's setter, so it is pre-validated and
                // marks the object dirty whenever it differs from the field's default value.
                RaiseLowerProjectPreference domainObject = RaiseLowerProjectPreference.Create("DefaultName", Project.Fetch());
                domainObject.RaiseLevel = raiseLevelPreferenceValue;
                domainObject.LowerLevel = lowerLevelPreferenceValue;
                domainObject.RaiseLowerDirection = raiseLowerDirectionPreferenceValue;

                Cache.GetCache().Add(domainObject);
            }
        }

        public override void OnAfterCompile()
        {
            RemoveRaiseLowerProjectPreferenceFromCache();
        }

        private static void RemoveRaiseLowerProjectPreferenceFromCache()
        {
            // Removes every cached object of this type, not only the one added by OnBeforeCompile.
            Cache.GetCache().GetAll(ObjectType.RaiseLowerProjectPreference).ForEach(raiseLowerProjectPreference => Cache.GetCache().Remove(raiseLowerProjectPreference));
        }
    }
}
