/*
 * Holds the text labels of one audio keypad, loading them from the project database and creating
 * new ones at a given template position. Fetch remembers the owning keypad, runs the
 * stored-procedure load, and puts that keypad back as owner afterwards. All four creation methods
 * go through TouchscreenLabelUserInterface.Create with the current owner, which also registers a
 * component number and raises the ancestor device's button-and-label count. Each method then
 * either appends or inserts the label. Names come either from the base list's name generator or
 * from the caller.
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
    /// Typed list of labels owned by a TouchscreenAudioKeypadUserInterface. Unlike the keypad list,
    /// it has only one item class, so no type choice is made when creating items.
    /// </summary>
    internal class TouchscreenLabelUserInterfaceList : DomainObjectListBase<TouchscreenLabelUserInterface, TouchscreenAudioKeypadUserInterface>
    {
        /// <summary>
        /// Default label names use their own localized key, separate from the keypad list's key.
        /// </summary>
        public TouchscreenLabelUserInterfaceList(TouchscreenAudioKeypadUserInterface parent, string listName) : base(parent, listName)
        {
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKeys.TouchscreenLabelUserInterfaceListItemName, null);
        }

        /// <summary>
        /// Puts back the owner fetched before the load, in the same way as the keypad list. The
        /// fetch goes through TouchscreenKeypadUserInterface.Fetch and the result is cast, so an id
        /// that resolves to a non-audio keypad throws InvalidCastException here.
        /// </summary>
        public override void Fetch()
        {
            // This hack is in because sometimes we fetch a TouchscreenDeviceUI and set its parent based on TouchscreenKeypadUIID
            // and this causes leaks.
            uint savedOwnerID = this.OwnerOfTheList.Id;
            TouchscreenAudioKeypadUserInterface owner = (TouchscreenAudioKeypadUserInterface)TouchscreenKeypadUserInterface.Fetch(savedOwnerID);
            this.FetchTouchscreenLabelUserInterfaceList(savedOwnerID);
            this.OwnerOfTheList = owner;
        }

        /// <summary>
        /// Loads labels only for an owner that is not new, calling sel_TscrLblUiInTscrAudioKeypad
        /// with the keypad id.
        /// </summary>
        private void FetchTouchscreenLabelUserInterfaceList(uint parentTouchscreenAudioKeypadUserInterfaceId)
        {
            if (!this.OwnerOfTheList.IsNew)
            {
                using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("sel_TscrLblUiInTscrAudioKeypad"))
                {
                    dataProvider.Add("@TouchscreenAudioKeypadUIID", parentTouchscreenAudioKeypadUserInterfaceId);
                    IBelridorDataReader reader = dataProvider.ExecuteReader();

                    this.OwnerOfTheList = (TouchscreenAudioKeypadUserInterface)TouchscreenKeypadUserInterface.Fetch(parentTouchscreenAudioKeypadUserInterfaceId);
                    // List-changed events on the owner are suppressed for the whole batch and
                    // switched back on after the last row.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        // Cached labels are reused; new ones are built from the current row, and
                        // InitializeFromDatabase caches them.
                        TouchscreenLabelUserInterface touchscreenLabelUserInterface = TouchscreenLabelUserInterface.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Add(touchscreenLabelUserInterface);
                    }
                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// positionInTemplate is passed through unchanged. The processor value adds 42 to it later,
        /// so a position must be 213 or less to stay within a byte.
        /// </summary>
        public TouchscreenLabelUserInterface AddNew(uint positionInTemplate)
        {
            TouchscreenLabelUserInterface touchscreenLabelUserInterface = TouchscreenLabelUserInterface.Create(GetNextObjectName(3), this.OwnerOfTheList, positionInTemplate);
            this.Add(touchscreenLabelUserInterface);
            return touchscreenLabelUserInterface;
        }

        /// <summary>
        /// Inserts at index instead of appending. The index is not passed to the name generator, so
        /// the default name does not depend on it.
        /// </summary>
        public TouchscreenLabelUserInterface InsertNew(int index, uint positionInTemplate)
        {
            TouchscreenLabelUserInterface touchscreenLabelUserInterface = TouchscreenLabelUserInterface.Create(GetNextObjectName(3), this.OwnerOfTheList, positionInTemplate);
            this.Insert(index, touchscreenLabelUserInterface);
            return touchscreenLabelUserInterface;
        }

        /// <summary>
        /// Appends a label with the caller's name, which also becomes its initial label text.
        /// </summary>
        public TouchscreenLabelUserInterface AddNew(string name, uint positionInTemplate)
        {
            TouchscreenLabelUserInterface touchscreenLabelUserInterface = TouchscreenLabelUserInterface.Create(name, this.OwnerOfTheList, positionInTemplate);
            this.Add(touchscreenLabelUserInterface);
            return touchscreenLabelUserInterface;
        }

        /// <summary>
        /// Named variant that places the new label at index instead of at the end.
        /// </summary>
        public TouchscreenLabelUserInterface InsertNew(int index, string name, uint positionInTemplate)
        {
            TouchscreenLabelUserInterface touchscreenLabelUserInterface = TouchscreenLabelUserInterface.Create(name, this.OwnerOfTheList, positionInTemplate);
            this.Insert(index, touchscreenLabelUserInterface);
            return touchscreenLabelUserInterface;
        }
    }
}
