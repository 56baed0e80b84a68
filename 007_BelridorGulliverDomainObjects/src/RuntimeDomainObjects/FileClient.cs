/*
 * Sends a project or archive file to the runtime server's file service for this client's file
 * type, and reports each attempt to the activity server. Subclasses decide through CanPublish
 * whether a normal publish is allowed and may hook BeforePublish and AfterPublish;
 * ForcePublishFile skips the check. Before upload the file may be replaced by a temporary copy:
 * either the first entry of a zip when that support is on, or a writable copy of a read-only file.
 * The temporary copy is deleted afterwards.
 */
using System;
using System.IO;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.RuntimeServerProxy;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure;
using static Belridor.Gulliver.DomainObjects.Database.ProjectFileManagerDAO;
using Belridor.Gulliver.CoreInfrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{

    public abstract class FileClient
    {
        #region Constructors

        protected FileClient(FileType fileType)
        {
            this.fileType = fileType;

        }

        #endregion

        #region Protected Properties

        /// <summary>
        /// Looked up from the runtime server proxy on every access, for this client's file type.
        /// </summary>
        protected IFileServer FileServer
        {
            get
            {
                return RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance).GetFileServer(this.fileType);
            }
        }

        #endregion

        #region Public Methods

        public FilePublishResult PublishFile(string filePath, string selectedFilePath= null)
        {
            if (this.CanPublish())
            {
                return this.PublishFileInternal(filePath, selectedFilePath);
            }

            // Reached when CanPublish is false; the file is not opened or sent.
            return FilePublishResult.ClientReadonlyErorr;
        }

        public FilePublishResult ForcePublishFile(string filePath, string selectedFilePath = null)
        {
            return this.PublishFileInternal(filePath, selectedFilePath);
        }

        #endregion

        #region Protected Methods
        /// <summary>
        /// Returns true if this client can publish file
        /// </summary>
        /// <returns></returns>
        protected virtual bool CanPublish()
        {
            // Every concrete client must override this, since the base version throws.
            throw new BelridorException(I18NStringKey.ClientServerFileErrorApplicationNeedToDefineWhenToPublish);
        }

        protected virtual FilePublishResult PublishFileInternal(string filePath, string selectedFilePath = null)
        {
            this.BeforePublish();

            System.IO.FileStream streamReadFrom = null;
            string backUpFilePath = null;
            FilePublishResult result = FilePublishResult.PublishFailed;
            // selectedFilePath is the name sent with the upload and defaults to the given path. It
            // keeps naming the original file even after filePath is switched to a temporary copy
            // below.
            selectedFilePath = (selectedFilePath == null ? filePath : selectedFilePath);

            // When zip support is enabled and the file is a valid zip, its first entry is
            // extracted and published in place of the zip.
            if (GulliverConfiguration.Instance.EnableLutxSupport == true && Singleton<ZipServiceProvider>.Instance.GetZipProvider().IsZipValid(filePath))
            {
                ExtractTelneriaFromLutxAndUpdatePath(ref filePath, ref backUpFilePath);
            }

            // This code is to handle zip extract issue when telneria file is readonly. This also has applicability in the flow when .ra3 file is send to design center server via telneria or lutx
            System.IO.FileInfo fi = new FileInfo(filePath);
            // The FileStream below opens with FileMode.Open and therefore read-write access, which
            // a read-only file would refuse. Such a file is copied to a temporary file named Temp
            // with the runtime storage type's extension, made writable, and published instead.
            if ((fi.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                backUpFilePath = System.IO.Path.Combine(GulliverCoreConfiguration.Instance.AppDataDirectory, System.IO.Path.ChangeExtension("Temp", GulliverConfiguration.Instance.RuntimeDatabaseStorageType.GetFileExtensionForStorageType()));
                FileManager.Copy(filePath, backUpFilePath, true);
                System.IO.FileInfo fileInfo = new FileInfo(backUpFilePath);
                fileInfo.Attributes = fileInfo.Attributes & ~FileAttributes.ReadOnly;
                filePath = backUpFilePath;
            }

            try
            {
                using (streamReadFrom = new System.IO.FileStream(filePath, System.IO.FileMode.Open))
                {
                    try
                    {
                        // If PutFile throws, result stays PublishFailed, the activity is still raised in the
                        // finally block, and the exception propagates.
                        result = this.FileServer.PutFile(streamReadFrom, MonitorClient.GetInstance, selectedFilePath);
                    }
                    finally
                    {
                        //Regardless of the result, the Activity events should be generated - can be used for troubleshooting
                        this.GenerateFilePublishActivity(streamReadFrom.Name, result == FilePublishResult.PublishSucceded);

                        streamReadFrom.Close();
                        streamReadFrom.Dispose();
                    }

                    // AfterPublish runs only when PutFile returned, whatever result it gave.
                    this.AfterPublish();
                }
            }
            finally
            {
                // backUpFilePath is non-null only when a temporary copy was made, so the caller's own
                // file is never deleted here.
                if (backUpFilePath != null)
                {
                    if (System.IO.File.Exists(backUpFilePath))
                    {
                        //After the reading of file is done the Copied file which has read-only attribute should be deleted 
                        System.IO.File.Delete(backUpFilePath);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Uses a fixed file name in the app data directory and deletes any earlier copy first, so
        /// the extraction writes a fresh file. Both references are updated so that the caller
        /// publishes this copy and later deletes it.
        /// </summary>
        private static void ExtractTelneriaFromLutxAndUpdatePath(ref string filePath, ref string backUpFilePath)
        {
            // Temp backup file to be used in case of lutx
            backUpFilePath = System.IO.Path.Combine(GulliverCoreConfiguration.Instance.AppDataDirectory, "tempBackUp.telneria");
            if (System.IO.File.Exists(backUpFilePath))
            {
                System.IO.File.Delete(backUpFilePath);
            }

            // LUTX handling
            Singleton<ZipServiceProvider>.Instance.GetZipProvider().ExtractFirstFileEntry(filePath, backUpFilePath);
            filePath = backUpFilePath;
        }

        protected virtual void AfterPublish()
        {
            // Default implementation does nothing
        }

        protected virtual void BeforePublish()
        {
            // Default implementation does nothing
        }

        /// <summary>
        /// Only archive and runtime project file types produce an activity. The activity names the
        /// file actually read, which is the temporary copy when one was made.
        /// </summary>
        protected void GenerateFilePublishActivity(string streamName, bool isFilePublishSuccessful)
        {
            if (this.fileType == FileType.ArchiveFile)
            {
                this.RaiseActivityEvent(isFilePublishSuccessful, ActivityType.DatabasePublish, GetFileNameFromCompletePath(streamName));
            }
            else if (this.fileType == FileType.RuntimeProjectFile)
            {
                this.RaiseActivityEvent(isFilePublishSuccessful, ActivityType.RuntimeFilePublish, GetFileNameFromCompletePath(streamName));
            }
        }

        public void RaiseActivityEvent(bool isSuccessful, ActivityType typeOfActivity, string fileName)
        {
            //Clearing the Connection Pool for ProjectFileManager before raising ActivityEvent, as we are opening multiple connections for the same file which is leading to after 100 publish error.
            ProjectFileManager.ClearConnectionPool();
            // When no user is logged in, the activity is attributed to id 1 and to
            // User.UnknownUser.
            User loggedInUser = MonitorClient.GetInstance.CurrentUser;
            ActivityValue activityValue = new ActivityValue(new ActivityIdentifier((uint)(loggedInUser == null ? 1 : loggedInUser.Id), ObjectType.ClientApplication, typeOfActivity));

            // Identify Client as Equinox, R3LP, RP or R2 NWK or any other client.
            activityValue.AddParameters(ParameterTypeInActivityParametersDictionary.SoftwareApplicationId, Project.Fetch().RuntimeDomainObject.AsType<ProjectRuntimeDomainObject>().CurrentApplicationId);
            activityValue.AddParameters(ParameterTypeInActivityParametersDictionary.UserName, loggedInUser == null ? User.UnknownUser : loggedInUser.Name);

            if (isSuccessful)
            {
                activityValue.AddParameters(ParameterTypeInActivityParametersDictionary.TransferStatus, TransferStatus.SuccessfulTransfer);
            }
            else
            {
                activityValue.AddParameters(ParameterTypeInActivityParametersDictionary.TransferStatus, TransferStatus.FailureTransfer);
            }

            // The file name goes under StreamName for DatabasePublish and
            // RuntimeFileTransferExport and under FileName for RuntimeFilePublish; other activity
            // types carry no file name.
            if (typeOfActivity == ActivityType.DatabasePublish || typeOfActivity == ActivityType.RuntimeFileTransferExport)
            {
                activityValue.AddParameters(ParameterTypeInActivityParametersDictionary.StreamName, fileName);
            }
            else if (typeOfActivity == ActivityType.RuntimeFilePublish)
            {
                activityValue.AddParameters(ParameterTypeInActivityParametersDictionary.FileName, fileName);
            }

            RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance).GetActivityServer().Notify(activityValue);
        }

        /// <summary>
        /// Returns the text after the last backslash, or the whole string when there is none,
        /// because LastIndexOf gives -1 and Substring then starts at 0. For example,
        /// C:\Projects\site.telneria gives site.telneria.
        /// </summary>
        protected string GetFileNameFromCompletePath(string filePath)
        {
            int indexOfLastBackwardSlash = filePath.LastIndexOf('\\');

            return filePath.Substring((indexOfLastBackwardSlash + 1));
        }

        /// <summary>
        /// Set once in the constructor; it selects the file server and the activity type a publish
        /// raises.
        /// </summary>
        private FileType fileType;

       

        #endregion
    }
}
