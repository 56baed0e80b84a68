/*
 * Orders add, delete and update tweaks by validating the still-invalid ones pass after pass until
 * a pass makes no new tweak valid, then drops the tweaks that never became valid. It also renames
 * existing objects whose names clash with names being added or updated. The validation itself is
 * done by delegates the caller supplies; this class only decides which delegate runs for each
 * tweak and in what order the tweaks end up. Both methods expect every tweak's NewValue to be a
 * MockObject, and the name check expects a NamedMockObject.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Factory;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.ProjectSyncManager
{
    /// <summary>
    /// Class which carries the validation logic for <see cref="MockObject"/>
    /// </summary>
    internal class MockObjectValidationManager
    {
        #region Delegates

        /// <summary>
        /// Delegate to handle Validation of mock objects .
        /// </summary>
        /// <param name="mockObject">The mock object.</param>
        internal delegate void ValidateMockObject(MockObject mockObject);

        /// <summary>
        /// Delegate to handle the Unique Object Names 
        /// </summary>
        internal delegate string GetUniqueObjectName();
        #endregion

        #region Function

        /// <summary>
        /// Checks for the validity of addition of objects and rearranges the tweaks for tweak order based on their
        /// dependencies.
        /// </summary>
        /// <returns>Rearranged tweak objects</returns>
        public static List<TweakedProperty> ValidateAndRearrangeMockObjectTweaks(
                                                        List<TweakedProperty> mockObjectTweaks,
                                                        ValidateMockObject validateAddMockObject,
                                                        ValidateMockObject validateDeleteMockObject,
                                                        ValidateMockObject validateUpdateMockObject)
        {
            var invalidMockObjectTweaksCnt = 0;
            var validMockObjectTweaksCount = 0;

            // Each pass retries only the tweaks that are still invalid, so a tweak that depends on
            // one validated in an earlier pass can succeed later. Example with tweaks A, B and C:
            // if only C passes on pass one, the valid count goes from 0 to 1 and the loop repeats.
            // If pass two makes A valid, the count goes from 1 to 2. If pass three changes
            // nothing, the count stays at 2, the loop ends and B is removed.
            while (true)
            {
                // The invalid tweaks are copied with ToList before any delegate runs, so delegates
                // that change IsValid do not disturb this pass's enumeration.
                foreach (var mockObject in
                     mockObjectTweaks
                        .Where(mockObject => !((MockObject)mockObject.NewValue).IsValid)
                                          .ToList())
                {
                    var invalidMockObject = mockObject.NewValue as MockObject;

                    switch (mockObject.TweakType)
                    {
                        case TweakType.Added:
                            validateAddMockObject(invalidMockObject);
                            break;

                        case TweakType.Deleted:
                            validateDeleteMockObject(invalidMockObject);
                            break;

                        case TweakType.Updated:
                            validateUpdateMockObject(invalidMockObject);
                            break;

                        // Any other tweak type is marked valid without calling a delegate.
                        default:
                            invalidMockObject.IsValid = true;
                            break;
                    }
                }

                // Valid tweaks are moved ahead of invalid ones. Where keeps the relative order
                // inside each group, so tweaks made valid in a later pass land after those that
                // became valid earlier.
                mockObjectTweaks = mockObjectTweaks
                                                        .Where(tweak => ((MockObject)tweak.NewValue).IsValid)
                                                  .Concat(mockObjectTweaks
                                                        .Where(tweak => !((MockObject)tweak.NewValue).IsValid)).ToList();

                validMockObjectTweaksCount = mockObjectTweaks
                                      .Count(mockObjectTweak => ((MockObject)mockObjectTweak.NewValue).IsValid);

                // The loop ends when a pass leaves the valid count unchanged. The compared
                // variable holds the valid count from the previous pass and starts at 0, so a
                // first pass that validates nothing ends the loop at once.
                if (invalidMockObjectTweaksCnt == validMockObjectTweaksCount)
                {
                    break;
                }

                invalidMockObjectTweaksCnt = validMockObjectTweaksCount;
            }

            // Tweaks that never became valid are dropped, and the rest stay in the order in which
            // they became valid.
            mockObjectTweaks.RemoveAll(tweak => !((MockObject)tweak.NewValue).IsValid);
            return mockObjectTweaks;
        }

        /// <summary>
        /// Validates for names of type <see cref="INamed"/>
        /// </summary>
        public static List<TweakedProperty> ValidateMockObjectsForNameUniqueness(
                                                                  List<TweakedProperty> mockObjectTweaks,
                                                                  List<DomainObjectBase> domainObjectsExistinginGUI,
                                                                  GetUniqueObjectName getUniqueObjectName)
        {
            // The matching tweaks are copied with ToList because a clash inserts a new tweak into
            // mockObjectTweaks while this loop runs.
            foreach (var tweakedMockObject in 
                                       mockObjectTweaks
                                           .Where(tweak => tweak.TweakType == TweakType.Added
                                                            || tweak.TweakType == TweakType.Updated).ToList())
            {
                var changedMockObject = tweakedMockObject.NewValue as NamedMockObject;
                // Only tweaks that change the name are checked.
                if(changedMockObject.Name.TweakType != TweakType.None)
                {
                    // Names are compared case-insensitively with the invariant culture, so an
                    // added "Kitchen" clashes with an existing "KITCHEN". Only the first clashing
                    // object is handled.
                    var existingDomainObject = domainObjectsExistinginGUI.FirstOrDefault(
                        domainObject => domainObject.Name.Equals(changedMockObject.Name.NewValue.ToString()
                                                                    , System.StringComparison.InvariantCultureIgnoreCase));

                    if (existingDomainObject != null)
                    {
                        var mockObjectToBeSync = MockObjectFactory.CreateMockObject(
                                                        existingDomainObject.Id,
                                                        existingDomainObject.ObjectType,
                                                        existingDomainObject.BelridorParent.Id,
                                                        existingDomainObject.BelridorParent.ObjectType) as NamedMockObject;

                        // The existing object is renamed, not the incoming one. It gets a fresh
                        // name from the delegate, which is called once per clash, and its current
                        // name is recorded as the old value.
                        mockObjectToBeSync.Name.NewValue = getUniqueObjectName();
                        mockObjectToBeSync.Name.OldValue = existingDomainObject.Name;
                        mockObjectToBeSync.Name.TweakType = TweakType.ForcedUpdate;
                        // The forced rename goes to the front of the list, so the existing object
                        // is renamed before the clashing add or update is applied. The new tweak
                        // carries no old value of its own.
                        mockObjectTweaks.Insert(0, new TweakedProperty(TweakType.ForcedUpdate
                                                                      , null
                                                                      , mockObjectToBeSync));
                    }
                }
            }
            return mockObjectTweaks;
        }
        #endregion
    }
}
