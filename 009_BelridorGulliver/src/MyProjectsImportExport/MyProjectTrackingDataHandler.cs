/*
 * Keeps one lazily created tracking record that every logger shares. On first access it is filled
 * with the current user, the current project's guid and name, and empty error lists.
 * ResetMyProjectDataInstance drops the record, so the next access starts a fresh one for whatever
 * project and user are current then.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.myBelridorService;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    public static class MyProjectTrackingDataHandler
    {
        private static MyProjectTrackingData myProjectDataInstance;

        public static MyProjectTrackingData MyProjectDataInstance
        {
            get
            {
                // Only the two error lists are created here; the other lists stay null until a
                // logger creates them.
                if (myProjectDataInstance == null)
                {
                    var project = Project.Fetch();

                    myProjectDataInstance = new MyProjectTrackingData();

                    var currentUser = UserManager.Instance.GetCurrentUser();
                    myProjectDataInstance.UserID = currentUser.UserGuid;
                    myProjectDataInstance.ProjectGuid = project.Guid.ToString();
                    myProjectDataInstance.ProjectName = project.Name;
                    myProjectDataInstance.LineItemErrors = new System.Collections.Generic.List<string>();
                    myProjectDataInstance.ProjectErrors = new System.Collections.Generic.List<string>();
                }

                return myProjectDataInstance;
            }
        }

        public static void ResetMyProjectDataInstance()
        {
            myProjectDataInstance = null;
        }
    }
}
