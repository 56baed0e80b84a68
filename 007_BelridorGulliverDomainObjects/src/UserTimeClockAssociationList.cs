/*
 * Holds the links owned by one user and offers a lookup from time clock to link. Fetch reloads the
 * owning user and then reads that user's links from the database through the association cache,
 * while AddNew and InsertNew create fresh links parented to the owner. The lookup is built on
 * first access from the items then in the list.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    public class UserTimeClockAssociationList : DomainObjectListBase<UserTimeClockAssociation, User>
    {
        /// <summary>
        /// Built on the first read and kept until Fetch, AddNew or InsertNew in this class
        /// clears it, after which the next read builds it again.
        /// </summary>
        private Dictionary<TimeClock, UserTimeClockAssociation> userTimeClockAssociationDictionary;
        public Dictionary<TimeClock, UserTimeClockAssociation> UserTimeClockAssociationDictionary
        {
            get
            {

                if (this.userTimeClockAssociationDictionary == null)
                {
                    this.userTimeClockAssociationDictionary = new Dictionary<TimeClock, UserTimeClockAssociation>();
                    foreach (UserTimeClockAssociation userTimeClockAssociation in this)
                    {
                        // Dictionary.Add throws ArgumentException if two links in the list share a
                        // time clock.
                        this.userTimeClockAssociationDictionary.Add(userTimeClockAssociation.TimeClock,userTimeClockAssociation);
                    }
                }
                return this.userTimeClockAssociationDictionary;
            }
        }

        public UserTimeClockAssociationList(User parent, string listName)
            : base(parent, listName)
        {
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UserTimeClockAssociation, null);
        }

        // called to request that this user fetch them selfs and all their details
        public override void Fetch()
        {
            // The id is read before the owner is replaced, and the owner is set again to the
            // fetched user after loading.
            uint parentUserId = this.OwnerOfTheList.Id;
            User user = User.Fetch(parentUserId);
            this.FetchUserTimeClockAssociationList(parentUserId);
            this.userTimeClockAssociationDictionary = null;
            OwnerOfTheList = user;
        }

        private void FetchUserTimeClockAssociationList(uint parentUserId)
        {
            // A user not yet saved has no rows, so the query is skipped and the list is left as it
            // is.
            if (!this.OwnerOfTheList.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_UserTimeClockAssociation"))
                {
                    provider.Add("@InpUserID", parentUserId);
                    IBelridorDataReader reader = provider.ExecuteReader();
                    OwnerOfTheList = User.Fetch(parentUserId);
                    // List-changed events stay off while rows are added and are turned back on
                    // after the loop.
                    OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        // Each row yields the cached link when one exists, so the list and the
                        // cache hold the same object.
                        UserTimeClockAssociation userTimeClockAssociation = UserTimeClockAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        this.Add(userTimeClockAssociation);
                    }

                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        public override UserTimeClockAssociation AddNew()
        {
            // The new link has the owner as user and parent but no time clock yet.
            UserTimeClockAssociation newUserTimeClockAssociation = UserTimeClockAssociation.Create(this.OwnerOfTheList);
            this.Add(newUserTimeClockAssociation);
            this.userTimeClockAssociationDictionary = null;
            return newUserTimeClockAssociation;
        }

        public override UserTimeClockAssociation InsertNew(int index)
        {
            UserTimeClockAssociation newUserTimeClockAssociation = UserTimeClockAssociation.Create(this.OwnerOfTheList);
            // The link is placed at the given index rather than appended.
            this.Insert(index, newUserTimeClockAssociation);
            this.userTimeClockAssociationDictionary = null;
            return newUserTimeClockAssociation;

        }
    }
}
