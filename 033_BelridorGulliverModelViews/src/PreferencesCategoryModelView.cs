/*
 * Builds a bindable list of group model views for one settings category, fetched by id through the
 * shared preference manager. The private constructor stores the category and fills the list at
 * once, so callers only obtain instances through the static lookup. For the loads category, the
 * general group is pulled out, the other groups are sorted by name, and the general group is put
 * back at the front.
 */
using System.Collections;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.CoreInfrastructure;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure;
using System;


namespace Belridor.Gulliver.ModelViews
{
    public class PreferencesCategoryModelView : ModelViewBase
    {
        #region Properties

        /// <summary>
        /// Stays null when the category is null, so bindings then get no groups at all.
        /// </summary>
        private IList preferencesGroups;

        //Collection of preference groups model view belonging to an general category.
        public IList GroupsCollection
        {
            get => preferencesGroups;
            private set
            {
                preferencesGroups = value;
                // Raises the change event on every assignment, so bound views pick up a newly
                // built list.
                RaisePropertyChangedEvent(nameof(GroupsCollection));
            }
        }

        PreferenceCategory preferenceCategory;

        #endregion

        #region Constructors

        //Private constructor to generate PreferencesCategoryModelView.
        private PreferencesCategoryModelView(PreferenceCategory preferenceCategory)
        {
            this.preferenceCategory = preferenceCategory;

            InitializeMyself();
        }

        #endregion

        #region Methods

        //To initialize the properties with the required values.
        protected override void InitializeMyself()
        {
            if(preferenceCategory != null)
            {
                //Creates a collection of preference groups model view belonging to an general category
                List<PreferencesGroupModelView> preferencesGroupsList = new();
                foreach(PreferenceGroup preferenceGroup in preferenceCategory.ChildPreferenceGroups)
                {
                    PreferencesGroupModelView groupModelView = new(preferenceGroup);
                    preferencesGroupsList.Add(groupModelView);
                }

                //Move General Load type preference group to the first list item and sort the other by name
                if (preferenceCategory.Type == DomainObjects.Preferences.PreferenceEnumerations.PreferenceCategoryType.Loads)
                {
                    // First throws if a loads category has no general group, so such a category
                    // cannot be shown.
                    var generalLoadTypeGroup = preferencesGroupsList.First(preferenceGroup => preferenceGroup.IsGeneralLoadTypeGroup);
                    preferencesGroupsList.Remove(generalLoadTypeGroup);
                    // OrderBy is stable, so groups with equal names keep their original order; for
                    // example Dimmer, General, Ballast becomes Ballast, Dimmer here and then
                    // General, Ballast, Dimmer after the insert.
                    preferencesGroupsList = preferencesGroupsList.OrderBy(preferenceGroup => preferenceGroup.Name).ToList();
                    preferencesGroupsList.Insert(0, generalLoadTypeGroup);
                }

                GroupsCollection = preferencesGroupsList;
            }
        }

        //To get complete details of preference category by category Id.
        public static PreferencesCategoryModelView GetCategoryModelViewById(uint id)
        {
            return new PreferencesCategoryModelView(Singleton<PreferenceManager>.Instance.GetPreferenceCategory(id));
        }

        #endregion
    }
}
