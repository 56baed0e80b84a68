/*
 * Holds the keypad pages of one touchscreen function group, loading them from the project database
 * and creating new ones on demand. Fetch remembers the owner, runs the stored-procedure load, and
 * then puts that owner back. Each of the four creation methods picks the audio keypad class or the
 * plain keypad class from the keypad info's page template type. It creates the keypad under the
 * current owner and either appends it or inserts it at a given index. Names come either from the
 * base list's name generator or from the caller.
 */
#region Using Directives

using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Windows.Forms;
using Belridor.Gulliver.InfoObjects;
using System.Windows;
using System.IO;
using System.IO;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.SQLiteDataReaders;
using Microsoft.VisualBasic;
using Newtonsoft.Json;

#endregion

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Typed list whose items are TouchscreenKeypadUserInterface objects, audio keypads included,
    /// and whose owner is a TouchscreenFunctionGroup. Add, Insert, GetNextObjectName and
    /// OwnerOfTheList come from DomainObjectListBase.
    /// </summary>
    internal class TouchscreenKeypadUserInterfaceList : DomainObjectListBase<TouchscreenKeypadUserInterface, TouchscreenFunctionGroup>
    {
        /// <summary>
        /// DefaultItemBaseName is read from a localized string resource by key rather than set to a
        /// fixed literal.
        /// </summary>
        public TouchscreenKeypadUserInterfaceList(TouchscreenFunctionGroup parent, string listName) : base(parent, listName)
        {
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKeys.TouchscreenKeypadUserInterfaceListItemName, null);
        }

        /// <summary>
        /// Reloads the list for the current owner's id. The owner fetched here, before the load, is
        /// the object left in OwnerOfTheList afterwards, whatever the private loader assigned in
        /// between.
        /// </summary>
        public override void Fetch()
        {
            // This hack is in because sometimes we fetch a TouchscreenDeviceUI and set its parent based on TouchscreenFunctionGroupID
            // and this causes leaks.
            uint savedOwnerID = this.OwnerOfTheList.Id;
            // This has to run before the load call, because that call overwrites OwnerOfTheList
            // with its own fetch.
            TouchscreenFunctionGroup owner = TouchscreenFunctionGroup.Fetch(savedOwnerID);
            this.FetchTouchscreenKeypadUserInterfaceList(savedOwnerID);
            this.OwnerOfTheList = owner;
        }

        /// <summary>
        /// Reads every keypad row for the given function group id and adds each one to the list.
        /// The query is skipped entirely while the owner reports IsNew, which leaves the list
        /// unchanged.
        /// </summary>
        private void FetchTouchscreenKeypadUserInterfaceList(uint parentTouchscreenFunctionGroupId)
        {
            if (!this.OwnerOfTheList.IsNew)
            {
                // The provider wraps the sel_TscrKpUiInTscrFunctionGrp stored procedure and is
                // disposed at the end of the using block, so the reader is fully consumed inside
                // it.
                using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("sel_TscrKpUiInTscrFunctionGrp"))
                {
                    dataProvider.Add("@TouchscreenFunctionGroupID", parentTouchscreenFunctionGroupId);
                    IBelridorDataReader reader = dataProvider.ExecuteReader();

                    // The owner is fetched again by id here, and Fetch replaces it once more after
                    // this method returns.
                    this.OwnerOfTheList = TouchscreenFunctionGroup.Fetch(parentTouchscreenFunctionGroupId);
                    // Change events on the owner are held back while rows are added one at a time
                    // and turned on again after the last row. An empty result still switches the
                    // flag off and back on.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        // A keypad already in the cache is reused as it is; otherwise one is built
                        // from the reader's current row.
                        TouchscreenKeypadUserInterface touchscreenKeypadUserInterface = TouchscreenKeypadUserInterface.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Add(touchscreenKeypadUserInterface);
                    }
                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// Appends a keypad with a generated default name, choosing its class from the template
        /// type.
        /// </summary>
        public TouchscreenKeypadUserInterface AddNew(TouchscreenKeypadInfo touchscreenKeypadInfo)
        {
            TouchscreenKeypadUserInterface touchscreenKeypadUserInterface;
            // Only the Audio template type gets the audio keypad class; every other template type
            // falls through to the plain keypad class.
            if (touchscreenKeypadInfo.TouchscreenPageTemplateType == TouchscreenPageTemplateType.Audio)
            {
                touchscreenKeypadUserInterface = TouchscreenAudioKeypadUserInterface.Create(GetNextObjectName(2), this.OwnerOfTheList, touchscreenKeypadInfo);
            }
            else
            {
                touchscreenKeypadUserInterface = TouchscreenKeypadUserInterface.Create(GetNextObjectName(2), this.OwnerOfTheList, touchscreenKeypadInfo);
            }
            this.Add(touchscreenKeypadUserInterface);
            return touchscreenKeypadUserInterface;
        }

        /// <summary>
        /// Makes the same class choice as AddNew but places the result at index through the base
        /// list's Insert. The index is not passed to the name generator, so the default name does
        /// not depend on the position.
        /// </summary>
        public TouchscreenKeypadUserInterface InsertNew(int index, TouchscreenKeypadInfo touchscreenKeypadInfo)
        {
            TouchscreenKeypadUserInterface touchscreenKeypadUserInterface;
            if (touchscreenKeypadInfo.TouchscreenPageTemplateType == TouchscreenPageTemplateType.Audio)
            {
                touchscreenKeypadUserInterface = TouchscreenAudioKeypadUserInterface.Create(GetNextObjectName(2), this.OwnerOfTheList, touchscreenKeypadInfo);
            }
            else
            {
                touchscreenKeypadUserInterface = TouchscreenKeypadUserInterface.Create(GetNextObjectName(2), this.OwnerOfTheList, touchscreenKeypadInfo);
            }
            this.Insert(index, touchscreenKeypadUserInterface);
            return touchscreenKeypadUserInterface;
        }

        /// <summary>
        /// In this variant the caller's name goes to Create unchanged, with no default naming, and
        /// the keypad is appended.
        /// </summary>
        public TouchscreenKeypadUserInterface AddNew(string name, TouchscreenKeypadInfo touchscreenKeypadInfo)
        {
            TouchscreenKeypadUserInterface touchscreenKeypadUserInterface;
            if(touchscreenKeypadInfo.TouchscreenPageTemplateType == TouchscreenPageTemplateType.Audio)
            {                
                touchscreenKeypadUserInterface = TouchscreenAudioKeypadUserInterface.Create(name, this.OwnerOfTheList, touchscreenKeypadInfo);
            }
            else
            {
                touchscreenKeypadUserInterface = TouchscreenKeypadUserInterface.Create(name, this.OwnerOfTheList, touchscreenKeypadInfo);
            }
            this.Add(touchscreenKeypadUserInterface);
            return touchscreenKeypadUserInterface;
        }

        /// <summary>
        /// Takes both a caller-supplied name and an index, so the new keypad is placed at that
        /// index rather than at the end.
        /// </summary>
        public TouchscreenKeypadUserInterface InsertNew(int index, string name, TouchscreenKeypadInfo touchscreenKeypadInfo)
        {
            TouchscreenKeypadUserInterface touchscreenKeypadUserInterface;
            if (touchscreenKeypadInfo.TouchscreenPageTemplateType == TouchscreenPageTemplateType.Audio)
            {
                touchscreenKeypadUserInterface = TouchscreenAudioKeypadUserInterface.Create(name, this.OwnerOfTheList, touchscreenKeypadInfo);
            }
            else
            {
                touchscreenKeypadUserInterface = TouchscreenKeypadUserInterface.Create(name, this.OwnerOfTheList, touchscreenKeypadInfo);
            }
            this.Insert(index, touchscreenKeypadUserInterface);
            return touchscreenKeypadUserInterface;
        }
    }
}
