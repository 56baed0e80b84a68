/*
 * Wraps one cloud-hosted project record for display and links it to the project open in
 * ProjectModelView.Project. Static helpers build the project list and reload the linked record
 * through an IMyProjectsImportManager. Public overloads create a default manager, while internal
 * overloads accept one. The link is a GUID in the open project's MyProjectDetails:
 * UpdateSavedMyProject sets it, ResetSavedMyProject clears it, and UpdateMyProjectDetails stores
 * the record's modification timestamp for later comparison. Instance members guard against a null
 * record, which is the state the parameterless constructor leaves.
 */
namespace Belridor.Gulliver.ModelViews;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement;
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO;
using Microsoft.Extensions.Logging;
using System;

[BelridorLogging]
public class MyProjectModelView
{
    /// <summary>
    /// Default Constructor
    /// </summary>
    public MyProjectModelView() { }

    /// <summary>
    /// Initializes a new instance of the MyProjectModelView class.
    /// </summary>
    /// <param name="myProject">
    /// myProject
    /// </param>
    internal MyProjectModelView(MyProject myProject)
    {
        this.MyProject = myProject;
    }

    /// <summary>
    /// Gets or sets the MyProject.
    /// </summary>
    internal MyProject MyProject { get; private set; }

    /// <summary>
    /// To String method
    /// </summary>
    /// <returns>Name Property</returns>
    public override string ToString()
    {
        return this.Name;
    }

    /// <summary>
    /// Gets Name
    /// </summary>
    public virtual string Name
    {
        get
        {
            // Formats name then number, for example name "Lobby" and number "1234" give "Lobby
            // (1234)". With no record it gives an empty string, which ToString then returns.
            return this.MyProject != null ? string.Format("{0} ({1})", this.MyProject.MyProjectDto.Name, this.MyProject.MyProjectDto.ProjectNumber) : string.Empty;
        }
    }

    /// <summary>
    /// Gets SolutionOptions
    /// </summary>
    public virtual ThreadSafeObservableCollection<SolutionOptionModelView> SolutionOptions
    {
        get
        {
            // A new collection is built on every read. Changes made to it are not kept, and each
            // binding read gets a fresh instance.
            var solutionOptions = new ThreadSafeObservableCollection<SolutionOptionModelView>();

            if (this.MyProject != null)
            {
                foreach (var solutionOption in this.MyProject.GetSolutionOptions())
                {
                    solutionOptions.Add(new SolutionOptionModelView(solutionOption));
                }
            }

            return solutionOptions;
        }
    }

    /// <summary>
    /// This checks if the project on myProjects cloud is up-to-date
    /// and if is it synced with GUI
    /// </summary>
    /// <returns></returns>
    public bool? IsMyProjectsWebSyncedWithGUI() 
    {
        // The check is tri-state: null means either timestamp is missing or unparseable, not that
        // the copy is stale. Short-circuiting means each string is parsed only after both are
        // known non-empty, and the out values are assigned only when this condition is false.
        if (string.IsNullOrEmpty(this.MyProject?.MyProjectDto?.ModifiedAt)
                || string.IsNullOrEmpty(ProjectModelView.Project?.MyProjectDetails?.MyProjectsModifiedAtTimeStamp)
                || !DateTimeOffset.TryParse(
                      this.MyProject.MyProjectDto.ModifiedAt,
                      out DateTimeOffset serverOffset)
                || !DateTimeOffset.TryParse(ProjectModelView.Project.MyProjectDetails.MyProjectsModifiedAtTimeStamp, out DateTimeOffset projectOffset))
        {
            // Both raw strings are logged as given, including null, so the failing side can be
            // seen.
            Log.LogError("Either timestamp(s) were/was empty or in incorrect format(s) while importing from myProjects. Server timestamp - {ServerTimestamp}, GUI Project timestamp - {ProjectTimestamp}", this.MyProject?.MyProjectDto?.ModifiedAt, ProjectModelView.Project?.MyProjectDetails?.MyProjectsModifiedAtTimeStamp);
            return null;
        }

        // True when the server timestamp is no later than the one stored at the last import, for
        // example server 09:00 and stored 10:00 give true, while server 11:00 gives false.
        // DateTime drops each value's offset, so the clock readings are compared as written.
        return serverOffset.DateTime <= projectOffset.DateTime;
    }

    /// <summary>
    /// Creates a relationship between project and the myProjects import main object
    /// </summary>
    public void UpdateSavedMyProject()
    {
        // With no record the existing link is left untouched.
        if (this.MyProject != null)
        {
            ProjectModelView.Project.MyProjectDetails.MyProjectUid = this.MyProject.Guid;
        }
    }

    /// <summary>
    /// Removes the relationship between gui project and the myprojects import object
    /// </summary>
    public static void ResetSavedMyProject()
    {
        // Guid.Empty is the value HasSavedMyProject treats as "no link".
        ProjectModelView.Project.MyProjectDetails.MyProjectUid = Guid.Empty;
    }
    
    /// <summary>
    /// Copies the record's current modification timestamp into the open project, which is the value
    /// IsMyProjectsWebSyncedWithGUI later compares against. It also records the operation type and
    /// flags the details as needing save. It does nothing without a record.
    /// </summary>
    public void UpdateMyProjectDetails(MyProjectsOperationType myProjectOperationType)
    {
        if (this.MyProject != null)
        {
            var gulliverProjectMyProjectDetails = ProjectModelView.Project.MyProjectDetails;
            gulliverProjectMyProjectDetails.MyProjectsModifiedAtTimeStamp = this.MyProject.MyProjectDto.ModifiedAt;
            gulliverProjectMyProjectDetails.MyProjectsOperationType = myProjectOperationType;
            gulliverProjectMyProjectDetails.NeedSave = true;
        }
    }

    /// <summary>
    /// Tells if the project is has a valid associated myProjects project
    /// </summary>
    public static bool HasSavedMyProject()
    {
        // A link counts only if both the GUID is set and a solution option is saved.
        return ProjectModelView.Project.MyProjectDetails.MyProjectUid != Guid.Empty
            && SolutionOptionModelView.HasSavedSolutionOption();
    }

    /// <summary>
    /// Reads the list of projects in myProjects cloud
    /// </summary>
    /// <returns></returns>
    public static ThreadSafeObservableCollection<MyProjectModelView> GetMyProjectList()
    {
       // Convenience overload with a default manager, while the internal overload lets another
       // manager be supplied.
       return GetMyProjectList(new MyProjectsImportManager());
    }

    internal static ThreadSafeObservableCollection<MyProjectModelView> GetMyProjectList(IMyProjectsImportManager myProjectImportManager)
    {
        var myProjectModelViews = new ThreadSafeObservableCollection<MyProjectModelView>();

        // A null list from the manager yields an empty collection, so callers never get null here.
        var myProjectsImportList = myProjectImportManager.GetMyProjectsList();

        if (myProjectsImportList != null)
        {
            foreach (var myProject in myProjectsImportList)
            {
                myProjectModelViews.Add(new MyProjectModelView(myProject));
            }
        }

        return myProjectModelViews;
    }

    /// <summary>
    /// Loads the last saved project in the myProjects cloud linked with this gulliver project
    /// </summary>
    /// <returns></returns>
    public static MyProjectModelView Load()
    {
        return Load(new MyProjectsImportManager());
    }

    internal static MyProjectModelView Load(IMyProjectsImportManager myProjectImportManager)
    {
        // Returns null when there is no saved link, so callers must check.
        if (HasSavedMyProject())
        {
            var projectGuid = ProjectModelView.Project.MyProjectDetails.MyProjectUid.ToString();
            // The GUID is passed in its default hyphenated string form. If the manager returns
            // null, the wrapper behaves as the empty instance: empty name, no solution options.
            return new MyProjectModelView(myProjectImportManager.GetMyProject(projectGuid));
        }
        return null;
    }

    /// <summary>
    /// Gets project number
    /// </summary>
    /// <returns>project number</returns>
    public string GetProjectNumber()
    {
        // Null when there is no record. The same holds for GetProjectName below.
        return this.MyProject?.MyProjectDto.ProjectNumber;
    }

    /// <summary>
    /// Gets project name
    /// </summary>
    /// <returns>project name</returns>
    public string GetProjectName()
    {
        return this.MyProject?.MyProjectDto.Name;
    }

    private static Microsoft.Extensions.Logging.ILogger<MyProjectModelView> Log
    {
        get
        {
            return BelridorLogging<MyProjectModelView>.Log;
        }
    }
}
