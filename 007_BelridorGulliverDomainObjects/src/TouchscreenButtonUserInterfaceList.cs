/*
 * Holds the touchscreen button interfaces owned by one DynamicKeypadButton. Fetch re-resolves the
 * owner and loads its rows through
 * TouchscreenButtonUserInterface.CreateNewIfNotInCacheElseReturnCachedVersion, so cached instances
 * are reused. The AddNew overloads go through TouchscreenButtonUserInterface.Create, which assigns
 * a component number and updates the screen's button count. DefaultItemBaseName is taken from a
 * localized string.
 */
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    internal class TouchscreenButtonUserInterfaceList : DomainObjectListBase<TouchscreenButtonUserInterface,
        DynamicKeypadButton>
    {
        public TouchscreenButtonUserInterfaceList(DynamicKeypadButton parent, string listName)
            : base(parent, listName)
        {
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance()
                .GetString(I18NStringKey.DEF_ITEM_NAME_TOUCHSCREEN_BUTTON_INTERFACE);
        }

        /// <summary>
        /// The owner is fetched again by its id, and the one fetched here is assigned last, so
        /// OwnerOfTheList ends as that instance.
        /// </summary>
        public override void Fetch()
        {
            var parentDynamicKeypadButtonId = OwnerOfTheList.Id;
            var parentDynamicKeypadButton =
                (DynamicKeypadButton)KeypadButton.Fetch(parentDynamicKeypadButtonId);
            FetchTouchscreenButtonUserInterfaceList(parentDynamicKeypadButtonId);
                OwnerOfTheList = parentDynamicKeypadButton;
        }

        private void FetchTouchscreenButtonUserInterfaceList(uint parentDynamicKeypadButtonId)
        {
            // A new owner has no saved rows, so the query is skipped and the list stays empty.
            if (!OwnerOfTheList.IsNew)
            {
                using (var provider = DataAccessManager.NewProjectProvider("sel_TscrBtnUiInDynamicKpBtn"))
                {
                    provider.Add("@DynamicKeypadButtonID", parentDynamicKeypadButtonId);
                    var reader = provider.ExecuteReader();
                    OwnerOfTheList = (DynamicKeypadButton)KeypadButton.Fetch(parentDynamicKeypadButtonId);
                    // List-changed events on the owner are suppressed during the bulk add and
                    // turned back on after the last row.
                    OwnerOfTheList.SuppressListChangedEvent = true;

                    while (reader.Read())
                    {
                        var touchscreenButtonUserInterface = TouchscreenButtonUserInterface.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Add(touchscreenButtonUserInterface);
                    }
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        public override TouchscreenButtonUserInterface AddNew()
        {
            // Uses the name produced by GetNextObjectName(3).
            var touchscreenButtonUserInterface =
                TouchscreenButtonUserInterface.Create(GetNextObjectName(3), OwnerOfTheList);
            Add(touchscreenButtonUserInterface);

            return touchscreenButtonUserInterface;
        }

        public override TouchscreenButtonUserInterface AddNew(string name)
        {
            // The name supplied by the caller is used as given, and no uniqueness check is made
            // here.
            var touchscreenButtonUserInterface = TouchscreenButtonUserInterface.Create(name, OwnerOfTheList);
            Add(touchscreenButtonUserInterface);

            return touchscreenButtonUserInterface;
        }
    }
}
