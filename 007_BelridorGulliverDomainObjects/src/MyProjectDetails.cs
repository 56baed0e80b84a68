/*
 * Holds the project's link to a MyProjects entry and stores it as a single project-database row.
 * It keeps a display id, a request id, project and solution-option Guids, timestamps, a revision
 * name and URL, a save flag and an operation type. Every property setter compares against the
 * current value and, on a change, marks the current Project dirty through Project.Fetch, so edits
 * to these details count as project changes. Write inserts the row, Fetch reads the first row back
 * through the six-value constructor and then its operation type, and Delete removes it. Each of
 * the three logs a database failure and throws a BelridorException with a fixed message.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>MyProjectDetails</summary>
    [BelridorLogging]
    public class MyProjectDetails : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members

        /// <summary>
        /// Only OnPropertyChanged raises this event; the property setters report their changes to
        /// the project instead.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion INotifyPropertyChanged Members

        /// <summary>Gets or sets the My Project display id. This will be the project id from the number generation.</summary>
        public string MyProjectDisplayId
        {
            get { return myProjectDisplayId; }

            set
            {
                // Only a real change reaches RaisePropertyChanged, so setting the same value again
                // neither calls Project.Fetch nor marks the project dirty; string != compares by
                // ordinal value.
                if (value != myProjectDisplayId)
                {
                    myProjectDisplayId = value;
                    RaisePropertyChanged("MyProjectDisplayId");
                }
            }
        }

        /// <summary>Gets or sets the My Project request identifier. This will be the request Id from the MyProjects response.</summary>
        public string MyProjectRequestId
        {
            get { return myProjectRequestId; }

            set
            {
                if (value != myProjectRequestId)
                {
                    myProjectRequestId = value;
                    RaisePropertyChanged("MyProjectRequestId");
                }
            }
        }

        public Guid MyProjectUid
        {
            get { return myProjectUid; }

            set
            {
                if (value != myProjectUid)
                {
                    myProjectUid = value;
                    RaisePropertyChanged("MyProjectUid");
                }
            }
        }

        public Guid SolutionOptionGuid
        {
            get { return solutionOptionGuid; }

            set
            {
                if (value != solutionOptionGuid)
                {
                    solutionOptionGuid = value;
                    RaisePropertyChanged("SolutionOptionGuid");
                }
            }
        }

        public string ExportTimeStamp
        {
            get { return exportTimeStamp; }

            set
            {
                if (value != exportTimeStamp)
                {
                    exportTimeStamp = value;
                    RaisePropertyChanged("ExportTimeStamp");
                }
            }
        }

        /// <summary>Gets or sets the name of the revision.</summary>
        /// <value>The name of the revision.</value>
        public string RevisionName
        {
            get { return revisionName; }

            set
            {
                if (value != revisionName)
                {
                    revisionName = value;
                    RaisePropertyChanged("RevisionName");
                }
            }
        }

        public string MyProjectsModifiedAtTimeStamp
        {
            get { return myProjectsModifiedAtTimeStamp; }
            set
            {
                if (value != myProjectsModifiedAtTimeStamp)
                {
                    myProjectsModifiedAtTimeStamp = value;
                    RaisePropertyChanged("myProjectsModifiedAtTimeStamp");
                }
            }
        }

        public bool NeedSave
        {
            get
            {
                return needSave;
            }
            set
            {
                if (value != needSave)
                {
                    needSave = value;

                    RaisePropertyChanged(nameof(needSave));
                }
            }
        }

        public MyProjectsOperationType MyProjectsOperationType
        {
            get
            {

                return myProjectsOperationType;
            }
            set
            {
                if (value != myProjectsOperationType)
                {
                    myProjectsOperationType = value;

                    RaisePropertyChanged(nameof(myProjectsOperationType));
                }
            }
        }

        public string RevisionUrl
        {
            get
            {
                return revisionUrl;
            }
            set
            {
                if (value != revisionUrl)
                {
                    revisionUrl = value;

                    RaisePropertyChanged(nameof(revisionUrl));
                }
            }
        }
        /// <summary>
        /// Strings start empty rather than null and the Guids start as Guid.Empty, so assigning an
        /// empty string to a new instance is not a change and raises nothing.
        /// </summary>
        private string myProjectDisplayId = string.Empty;

        private string myProjectRequestId = string.Empty;

        private Guid myProjectUid;

        private Guid solutionOptionGuid;

        private string exportTimeStamp = string.Empty;

        private string revisionName = string.Empty;

        private string myProjectsModifiedAtTimeStamp = string.Empty;

        private bool needSave;
        private MyProjectsOperationType myProjectsOperationType;
        private string revisionUrl = string.Empty;

        public MyProjectDetails()
        {
        }

        /// <summary>
        /// Assigns through the public setters, so each value that differs from its default calls
        /// Project.Fetch and marks the current project dirty. Because Fetch builds through this
        /// constructor, loading a stored row with non-default values also marks the project dirty.
        /// </summary>
        public MyProjectDetails(string myProjectProjectId, string myProjectRequestId, Guid solutionOptionGuid, string exportTimeStamp, Guid myProjectGuid, string myProjectsModifiedAtTimeStamp)
        {
            MyProjectDisplayId = myProjectProjectId;
            MyProjectRequestId = myProjectRequestId;
            this.SolutionOptionGuid = solutionOptionGuid;
            this.ExportTimeStamp = exportTimeStamp;
            MyProjectUid = myProjectGuid;
            MyProjectsModifiedAtTimeStamp = myProjectsModifiedAtTimeStamp;
        }

        internal void Write()
        {
            try
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("insert_MyProjectDetails"))
                {
                    dbProvider.Add("@MyProjectsProjectId", MyProjectDisplayId);
                    dbProvider.Add("@MyProjectsRequestId", MyProjectRequestId);
                    dbProvider.Add("@MyProjectsSolutionOptionGuid", SolutionOptionGuid);
                    dbProvider.Add("@MyProjectExportTimeStamp", ExportTimeStamp);
                    dbProvider.Add("@MyProjectsGuid", MyProjectUid);
                    dbProvider.Add("@MyProjectsModifiedAtTimeStamp", MyProjectsModifiedAtTimeStamp);
                    // The operation type is stored as a byte; Convert.ToByte throws
                    // OverflowException for an enum value outside 0 to 255, and the catch below
                    // turns that into the save failure.
                    dbProvider.Add("@MyProjectsOperationType", Convert.ToByte(MyProjectsOperationType));
                    dbProvider.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // The original exception goes only to the log; callers receive a BelridorException
                // with a fixed message and no inner exception.
                Log.LogError(ex);
                throw new BelridorException("Unable to save myProjectDetails");
            }
        }

        /// <summary>
        /// Returns null when sel_MyProjectDetails yields no row and uses only the first row
        /// otherwise.
        /// </summary>
        public static MyProjectDetails Fetch()
        {
            MyProjectDetails myProjectDetails = null;
            try
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_MyProjectDetails"))
                {
                    PCDesigner.DatabaseAccessServices.IBelridorDataReader dataReader = dbProvider.ExecuteReader();
                    if (dataReader.Read())
                    {
                        myProjectDetails = new MyProjectDetails(
                        dataReader.GetString("MyProjectsProjectId"),
                        dataReader.GetString("MyProjectsRequestId"),
                        dataReader.GetGuid("MyProjectsSolutionOptionGuid"),
                        dataReader.GetString("MyProjectExportTimeStamp"),
                        dataReader.GetGuid("MyProjectsGuid"),
                        dataReader.GetString("MyProjectsModifiedAtTimeStamp"));
                        myProjectDetails.myProjectsOperationType = (MyProjectsOperationType)dataReader.GetByte("MyProjectsOperationType");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
                throw new BelridorException("Unable to load myProjectDetails");
            }
            return myProjectDetails;
        }

        /// <summary>
        /// Runs the delete command without parameters, so the stored row is removed regardless of
        /// this instance's values.
        /// </summary>
        public void Delete()
        {
            try
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("del_MyProjectDetails"))
                {
                    dbProvider.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
                throw new BelridorException("Unable to delete myProjectDetails");
            }
        }

        /// <summary>
        /// Change notification is routed to the current Project, which raises it under the given
        /// name and marks the project dirty; this object's own PropertyChanged event is not raised
        /// here.
        /// </summary>
        private void RaisePropertyChanged(string propertyName)
        {
            var currentProj = Project.Fetch();
            currentProj.RaisePropertyChangeAndMarkDirty(propertyName);
        }

        /// <summary>
        /// Returns the shared typed logger on each access; it is static so that the static Fetch
        /// can log as well.
        /// </summary>
        private static Microsoft.Extensions.Logging.ILogger<MyProjectDetails> Log
        {
            get { return BelridorLogging<MyProjectDetails>.Log; }
        }
    }
}
