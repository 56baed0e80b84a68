using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Project wise list of system users
    /// </summary>
    internal class SystemUserList : DomainObjectListBase<SystemUser, Project>
    {
        #region Constructor
        public SystemUserList(Project parent, string listName)
            : base(parent, listName)
        {
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TEXT_SYSTEMUSERBASENAME);
        }
        #endregion
        /// <summary>
        /// Retrieves all of the SystemUser objects that are associated with
        /// this Project object and inserts them into this item's collection.
        /// </summary>
        public override void Fetch()
        {
            uint parentProjectId = OwnerOfTheList.Id;
            // Issue when the control tree is expanded, then the project tree is not expanded 
            // and when undo/redo of delete of system user list or replace system user list was
            // performed sould be prevented
            // Project.Fetch(Id) function will internally call the SystemUserList.Fetch(nProjectID) 
            Project parentProject = Project.Fetch(parentProjectId);
            FetchSystemUserList(parentProjectId);
            // Fetch Project repeateldy will overwrite(work around) the issue caused by Project.Fetch(Id) 
            // work around is done for maintaining backward compatiblity
            OwnerOfTheList = parentProject;
        }
        /// <summary>
        /// Fetch the System User List
        /// </summary>
        /// <param name="parentProjectId">Project Id of the parent</param>
        private void FetchSystemUserList(uint parentProjectId)
        {
            if (OwnerOfTheList.IsNew == false)
            {
                // Fetch the SystemUser Entity for specified ProjectId
                using (IDBProvider dataAccess = DataAccessManager.NewProjectProvider("sel_SystemUserAll"))
                {
                    IBelridorDataReader reader = dataAccess.ExecuteReader();
                    OwnerOfTheList = Project.Fetch(parentProjectId);
                    OwnerOfTheList.SuppressListChangedEvent = true;

                    while (reader.Read())
                    {
                        SystemUser item = SystemUser.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        LoadItem(item);
                    }
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }
        /// <summary>
        /// This Add New method provided to meet the current data model.
        /// </summary>
        /// <param name="loginId">username of the system user</param>
        /// <param name="password">password of the system user</param>
        /// <returns></returns>
        public SystemUser AddNew(string loginId,
                                 string password)
        {
            SystemUser SystemUser = null;

            SystemUser = SystemUser.Create(loginId,
                                           password,
                                           OwnerOfTheList);
            Add(SystemUser);

            return SystemUser;
        }
    }
}
