/*
 * Process-wide cache of model views, held as three nested concurrent dictionaries: tier
 * (application or project base type), then model-view type, then id. Every type passes through a
 * proxy mapping first, so a type marked with ProxiedByAttribute shares its proxy type's bucket.
 * Add and Remove maintain the entries, and the GetModelView overloads read them. The domain-object
 * overload builds and initializes a new view when none is cached. IsReady gates the project tier:
 * before it is set, project views are neither stored nor returned. The Clear methods drop the
 * whole cache, the application tier or only the preference buckets.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.ApplicationData;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// All state is static, so entries persist across projects until one of the Clear methods runs.
    /// </summary>
    public static class ModelViewCache
    {
        #region Private Properties
        /// <summary>
        /// Attribute type kept once so GetTypeToLookup does not call typeof on every lookup.
        /// </summary>
        private static readonly Type PROXIED_BY_ATTRIBUTE_TYPE = typeof(ProxiedByAttribute);
        /// <summary>
        /// Memo of requested type to storage type, filled lazily by GetTypeToLookup and never
        /// cleared, not even by Clear.
        /// </summary>
        private static ConcurrentDictionary<Type, Type> proxiedByTypeMapping = new ConcurrentDictionary<Type, Type>();
        #endregion Private Properties
        #region Public Properties

        /// <summary>
        /// Will be set to true when the model views are created.
        /// </summary>
        public static bool IsReady { get; set; } = false;
        #endregion Public Properties

        #region Private Methods
        /// <summary>
        /// Tier type, then mapped model-view type, then model-view id. For example, project view 12
        /// of type ZoneModelView sits at [ProjectDomainObjectBase][ZoneModelView][12].
        /// </summary>
        private static ConcurrentDictionary<Type, ConcurrentDictionary<Type, ConcurrentDictionary<uint, DomainObjectModelViewBase>>> dictionaryContainingModelViewDictionaries = new ConcurrentDictionary<Type, ConcurrentDictionary<Type, ConcurrentDictionary<uint, DomainObjectModelViewBase>>>();

        /// <summary>
        /// Returns the attribute's ProxyType when the type carries ProxiedByAttribute directly,
        /// else the type itself. For example, X marked ProxiedBy(Y) maps to Y, and unmarked Z maps
        /// to Z. inherit false means a subclass of X maps to itself. Two threads may both compute a
        /// missing entry, but they write the same value.
        /// </summary>
        private static Type GetTypeToLookup(Type type)
        {
            if (!proxiedByTypeMapping.ContainsKey(type))
            {
                if (type.IsDefined(PROXIED_BY_ATTRIBUTE_TYPE, inherit: false))
                {
                    ProxiedByAttribute att = (ProxiedByAttribute)type.GetCustomAttributes(PROXIED_BY_ATTRIBUTE_TYPE, inherit: false)[0];
                    proxiedByTypeMapping[type] = att.ProxyType;
                }
                else
                {
                    proxiedByTypeMapping[type] = type;
                }
            }
            return proxiedByTypeMapping[type];
        }
        #endregion Private Methods


        #region Internal Methods
        internal static void Add(DomainObjectModelViewBase modelViewObject)
        {
            // Before IsReady, project-level views are silently dropped, while application-level
            // views are always stored.
            if (!IsReady && !modelViewObject.IsApplicationLevel)
            {
                return;
            }

            Type typekey = GetTypeToLookup(modelViewObject.GetType());
            Type domainObjectType = GetDomainObjectType(modelViewObject);
            // Buckets are created on demand. TryAdd keeps whichever bucket another thread added
            // first, and the indexer then reads that one.
            if (!dictionaryContainingModelViewDictionaries.ContainsKey(domainObjectType))
            {
                dictionaryContainingModelViewDictionaries.TryAdd(domainObjectType, new ConcurrentDictionary<Type, ConcurrentDictionary<uint, DomainObjectModelViewBase>>());
            }

            if (!dictionaryContainingModelViewDictionaries[domainObjectType].ContainsKey(typekey))
            {
                dictionaryContainingModelViewDictionaries[domainObjectType].TryAdd(typekey, new ConcurrentDictionary<uint, DomainObjectModelViewBase>());
            }

            ConcurrentDictionary<uint, DomainObjectModelViewBase> modelViewObjectDictionary = dictionaryContainingModelViewDictionaries[domainObjectType][typekey];
            // Ids are unique only within one tier and mapped type. A proxy and its target type
            // share a bucket, so equal ids across them collide.
            if (!modelViewObjectDictionary.ContainsKey(modelViewObject.Id))
            {
                modelViewObjectDictionary.TryAdd(modelViewObject.Id, modelViewObject);
            }
            else if (modelViewObjectDictionary.ContainsKey(modelViewObject.Id))
            {
                // A second Add for the same id throws rather than replacing the cached view.
                throw new DuplicateKeyInCacheException(string.Format("Model View for the same id {0} already exists.", modelViewObject.Id.ToString()));
            }
        }

        /// <summary>
        /// Searches the project tier before the application tier and returns a read-only copy, so
        /// later cache changes do not show in it. Returns null, not an empty list, when neither
        /// tier has a bucket for the type.
        /// </summary>
        public static ReadOnlyCollection<DomainObjectModelViewBase> GetAllModelViewsByType(Type typeOfModelView)
        {
            typeOfModelView = GetTypeToLookup(typeOfModelView);
            if (dictionaryContainingModelViewDictionaries.ContainsKey(typeof(ProjectDomainObjectBase)) && dictionaryContainingModelViewDictionaries[typeof(ProjectDomainObjectBase)].ContainsKey(typeOfModelView))
            {
                return dictionaryContainingModelViewDictionaries[typeof(ProjectDomainObjectBase)][typeOfModelView].Values.ToList().AsReadOnly();
            }
            else if (dictionaryContainingModelViewDictionaries.ContainsKey(typeof(ApplicationDomainObjectBase)) && dictionaryContainingModelViewDictionaries[typeof(ApplicationDomainObjectBase)].ContainsKey(typeOfModelView))
            {
                return dictionaryContainingModelViewDictionaries[typeof(ApplicationDomainObjectBase)][typeOfModelView].Values.ToList().AsReadOnly();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Updates all existing model views with requested update action
        /// </summary>
        /// <typeparam name="T">Type of domain object</typeparam>
        /// <param name="actions">Dictionary of action keyed by model view type</param>
        public static void UpdateModelViews<T>(IDictionary<Type, Action<T>> actions) where T : DomainObjectModelViewBase
        {
            // Only one tier is updated: the project tier when it exists, else the application
            // tier. Application views are therefore skipped whenever any project view is cached.
            ConcurrentDictionary<Type, ConcurrentDictionary<uint, DomainObjectModelViewBase>> dict =
                dictionaryContainingModelViewDictionaries.ContainsKey(typeof(ProjectDomainObjectBase)) ? dictionaryContainingModelViewDictionaries[typeof(ProjectDomainObjectBase)] :
                dictionaryContainingModelViewDictionaries.ContainsKey(typeof(ApplicationDomainObjectBase)) ? dictionaryContainingModelViewDictionaries[typeof(ApplicationDomainObjectBase)] :
                null;

            if (dict != null)
            {
                foreach (Type type in actions.Keys)
                {
                    // The action is found by the caller's key type, but the views come from the
                    // mapped bucket, so one action may run on proxy-type views.
                    Type typeOfModelView = GetTypeToLookup(type);

                    if (dict.ContainsKey(typeOfModelView))
                    {
                        // ConcurrentDictionary.Values returns a snapshot, so actions may add or
                        // remove cache entries without disturbing this loop.
                        foreach (DomainObjectModelViewBase modelView in dict[typeOfModelView].Values)
                        {
                            // Each view is cast to T, and a view of another type in the bucket
                            // throws InvalidCastException.
                            actions[type].Invoke((T)(object)modelView);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the model view from the cache for the given id and type.
        /// </summary>
        /// <param name="id">Id of the object being looked up.</param>
        /// <param name="typeOfModelView">Type of the model view.</param>
        /// <returns></returns>
        public static DomainObjectModelViewBase GetModelView(uint id, Type typeOfModelView)
        {

            // Checks the application tier first, the reverse of GetAllModelViewsByType. When the
            // application tier has a bucket for the type but not the id, the project tier is
            // checked next.
            typeOfModelView = GetTypeToLookup(typeOfModelView);
            DomainObjectModelViewBase modelViewObject;
            if (dictionaryContainingModelViewDictionaries.ContainsKey(typeof(ApplicationDomainObjectBase)) && dictionaryContainingModelViewDictionaries[typeof(ApplicationDomainObjectBase)].ContainsKey(typeOfModelView))
            {
                if (dictionaryContainingModelViewDictionaries[typeof(ApplicationDomainObjectBase)][typeOfModelView].ContainsKey(id))
                {
                    modelViewObject = dictionaryContainingModelViewDictionaries[typeof(ApplicationDomainObjectBase)][typeOfModelView][id];
                    return modelViewObject;
                }
            }
            if (dictionaryContainingModelViewDictionaries.ContainsKey(typeof(ProjectDomainObjectBase)) && dictionaryContainingModelViewDictionaries[typeof(ProjectDomainObjectBase)].ContainsKey(typeOfModelView) && dictionaryContainingModelViewDictionaries[typeof(ProjectDomainObjectBase)][typeOfModelView].ContainsKey(id))
            {
                modelViewObject = dictionaryContainingModelViewDictionaries[typeof(ProjectDomainObjectBase)][typeOfModelView][id];
                return modelViewObject;
            }

            return null;

        }

        /// <summary>
        /// The domain object must be a DomainObjectBase or the cast throws. A result that is not T
        /// comes back as null through as.
        /// </summary>
        public static T GetModelView<T>(IDomainObject domainObject) where T : class, IDomainObjectModelView
        {
            return GetModelView((DomainObjectBase)domainObject, typeof(T)) as T;
        }

        /// <summary>
        /// Will look up in the cache for the model view for the given domain object
        /// if no ModelView is present an instance of type typeOfModelView is created with empty view
        /// </summary>
        /// <param name="domainObject">Domain Object for which Model view is needed.</param>
        /// <param name="typeOfModelView">Type of the model view.</param>
        /// <returns></returns>
        public static DomainObjectModelViewBase GetModelView(DomainObjectBase domainObject, Type typeOfModelView)
        {
            // Before IsReady, project objects get null instead of a freshly created view.
            if (!IsReady && domainObject is ProjectDomainObjectBase)
            {
                return null;
            }

            typeOfModelView = GetTypeToLookup(typeOfModelView);
            DomainObjectModelViewBase modelView;
            // Locking on the domain object makes concurrent requests for the same object run the
            // check-and-create one at a time, for callers that lock on it too.
            lock (domainObject)
            {
                modelView = GetModelView(domainObject.Id, typeOfModelView);
                if (modelView == null)
                {
                    // Creates the mapped type, so asking for X proxied by Y yields a Y. The type
                    // needs a public parameterless constructor. The new view is returned without a
                    // call to Add here.
                    modelView = Activator.CreateInstance(typeOfModelView) as DomainObjectModelViewBase;
                    modelView.Initialize(domainObject);
                }
            }
            return modelView;
        }

        /// <summary>
        /// Removes a model view from the cache.
        /// </summary>
        /// <param name="modelView"></param>
        internal static void Remove(DomainObjectModelViewBase modelView)
        {
            // When the bucket holds several views, only this id is removed, and a missing id is a
            // no-op. When it holds one view with this id, the whole bucket is dropped. For
            // example, with {5,7}, removing 5 leaves {7}, and then removing 7 deletes the bucket.
            Type typeofModelViewObject = GetTypeToLookup(modelView.GetType());
            Type domainObjectType = GetDomainObjectType(modelView);
            if (dictionaryContainingModelViewDictionaries.ContainsKey(domainObjectType) && dictionaryContainingModelViewDictionaries[domainObjectType].ContainsKey(typeofModelViewObject))
            {
                if (dictionaryContainingModelViewDictionaries[domainObjectType][typeofModelViewObject].Count > 1)
                {
                    DomainObjectModelViewBase tempRef;
                    dictionaryContainingModelViewDictionaries[domainObjectType][typeofModelViewObject].TryRemove(modelView.Id, out tempRef);
                }
                else if (dictionaryContainingModelViewDictionaries[domainObjectType][typeofModelViewObject].ContainsKey(modelView.Id))
                {
                    ConcurrentDictionary<uint, DomainObjectModelViewBase> tempRef;
                    dictionaryContainingModelViewDictionaries[domainObjectType].TryRemove(typeofModelViewObject, out tempRef);
                }
            }
        }

        /// <summary>
        /// The tier comes from the view's IsApplicationLevel flag, so Add, Remove and this choice
        /// must agree on it.
        /// </summary>
        private static Type GetDomainObjectType(DomainObjectModelViewBase modelViewObject)
        {
            if (modelViewObject.IsApplicationLevel)
            {
                return typeof(ApplicationDomainObjectBase);
            }
            return typeof(ProjectDomainObjectBase);
        }

        /// <summary>
        /// Clears the model views.
        /// </summary>
        public static void Clear()
        {
            // Each inner dictionary is emptied before the outer one is cleared. IsReady and the
            // proxy map are left unchanged.
            foreach (var everything in dictionaryContainingModelViewDictionaries.Values)
            {
                foreach (var tree in everything.Values)
                {
                    tree.Clear();
                }
                everything.Clear();
            }

            dictionaryContainingModelViewDictionaries.Clear();
        }

        /// <summary>
        /// Clears the application level model views in the cache
        /// </summary>
        internal static void ClearApplicationData()
        {
            // Drops the whole application tier in one step and leaves project views in place.
            if (dictionaryContainingModelViewDictionaries.ContainsKey(typeof(ApplicationDomainObjectBase)))
            {
                ConcurrentDictionary<Type, ConcurrentDictionary<uint, DomainObjectModelViewBase>> tempRef;
                dictionaryContainingModelViewDictionaries.TryRemove(typeof(ApplicationDomainObjectBase), out tempRef);
            }
        }

        /// <summary>
        /// Clears GlobalPreference and ProjectPreference data in the ModelView Cache
        /// </summary>
        public static void ClearPreferenceData()
        {
            // Removes the two preference buckets by their exact types, with no proxy mapping, and
            // leaves other application views cached.
            ConcurrentDictionary<uint, DomainObjectModelViewBase> applicationModelViews;

            //Clear GlobalPreferenceModelView in the cache
            if (dictionaryContainingModelViewDictionaries.ContainsKey(typeof(ApplicationDomainObjectBase)) && dictionaryContainingModelViewDictionaries[typeof(ApplicationDomainObjectBase)].ContainsKey(typeof(GlobalPreferenceModelView)))
            {
                dictionaryContainingModelViewDictionaries[typeof(ApplicationDomainObjectBase)].TryRemove(typeof(GlobalPreferenceModelView), out applicationModelViews);
            }

            //Clear ProjectPreferenceModelView in the cache
            if (dictionaryContainingModelViewDictionaries.ContainsKey(typeof(ApplicationDomainObjectBase)) && dictionaryContainingModelViewDictionaries[typeof(ApplicationDomainObjectBase)].ContainsKey(typeof(ProjectPreferenceModelView)))
            {
                dictionaryContainingModelViewDictionaries[typeof(ApplicationDomainObjectBase)].TryRemove(typeof(ProjectPreferenceModelView), out applicationModelViews);
            }
        }

        /// <summary>
        /// Zone gets filtered based on selection, hence call this method only in link assignment dialog 
        /// </summary>
        internal static void SetUpZonesForLinkAssignment()
        {
            // GetAllModelViewsByType returns null when no zones are cached, which is why the null
            // check is needed. Every item is cast to ZoneModelView in the loop.
            ReadOnlyCollection<DomainObjectModelViewBase> zoneModelViews = GetAllModelViewsByType(typeof(ZoneModelView));
            if (zoneModelViews != null)
            {
                foreach (ZoneModelView zoneModelView in zoneModelViews)
                {
                    zoneModelView.SetUpZoneForLinkAssignment();
                }
            }
        }

        #endregion Internal Methods
    }
}
