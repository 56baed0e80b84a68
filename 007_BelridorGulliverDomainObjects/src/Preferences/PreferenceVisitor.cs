/*
 * Drives saving of cached preference objects through the DataVisitor base. A caller picks a
 * PreferenceTypes value, the visitor maps it to an ObjectType, and the overridden GetItemList
 * supplies the items for that type from the PreferenceManager cache instead of the base lookup.
 * Only project preferences can be visited; the other entry points reject the request with a
 * BelridorException.
 */
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using I18N = Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Preferences
{
    internal class PreferenceVisitor : DataVisitor
    {
        public PreferenceVisitor(IWriter writer)
            : base(writer)
        {
        }

        /// <summary>
        /// Always throws; visiting goes through the PreferenceTypes overload.
        /// </summary>
        public override void Visit()
        {
            throw new BelridorException(I18N.Preferences.Domain.Error.ErrorCodes.VISITOR_ERROR);
        }

        public void Visit(PreferenceTypes types)
        {
            switch (types)
            {
                case PreferenceTypes.Project:
                    {
                        try
                        {
                            // Any failure during the visit, whatever its type, is rewrapped with
                            // the invalid-request code, with the original kept as the inner
                            // exception.
                            Visit(ObjectType.ProjectPreference);
                        }
                        catch (System.Exception telneriaEx)
                        {
                            throw new BelridorException(I18N.Preferences.Domain.Error.ErrorCodes.INVALID_REQUEST, telneriaEx);
                        }

                        break;
                    }

                case PreferenceTypes.All:
                    throw new BelridorException(I18N.Preferences.Domain.Error.ErrorCodes.SAVE_ALL_PREFERENCES_NOT_SUPPORTED);

                default:
                    throw new BelridorException(I18N.Preferences.Domain.Error.ErrorCodes.UNKNOWN_PREFERENCE_TYPE);
            }
        }

        protected override List<IDomainObject> GetItemList(ObjectType objectType)
        {
            if (objectType == ObjectType.ProjectPreference || objectType == ObjectType.ProductPreference)
            {
                // Both project and product preference types are served from the PreferenceManager
                // cache; every other object type falls through to the base lookup.
                return GetItemListForPreferences(objectType);
            }
            else
            {
                return base.GetItemList(objectType);
            }
        }

        private List<IDomainObject> GetItemListForPreferences(ObjectType objectType)
        {
            var itemList = new List<IDomainObject>();

            // A null result from the manager becomes an empty list, so the visitor sees no items
            // rather than null.
            var allPreferences = Singleton<PreferenceManager>.Instance.GetAllObjectsOfType(objectType);
            if (allPreferences != null)
            {
                itemList.AddRange(allPreferences);
            }

            return itemList;
        }
    }
}
