/*
 * Serves the target project from the local project database: it opens, reloads, closes and saves
 * it, reads areas, devices, shades and RFIs, and adds risers, RFIs, shade fixtures and device
 * templates. Lifecycle work is delegated to AsBuiltUtility, which calls back into this class.
 * SetDisposeHandle hands over the project-recovery handle that Reload and Close later pass back,
 * and the two step callbacks turn conversion progress into OnProjectLoadingProgressChanged events.
 * Most other members go straight to Project.Fetch() or AsBuiltUtility; those that change or list
 * project data log any exception and rethrow it with its original stack trace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AsBuilt.DTO;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Database;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ProgressNotifier;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects.AsBuilt
{
    /// <summary>
    /// Keeps the project path and the recovery handle between calls, so one instance should serve
    /// the whole open, reload and close cycle of a project.
    /// </summary>
    [BelridorLoggingAttribute]
	public class QuantumDomainObjectProvider : IQuantumDomainObjectProvider
	{
		private Guid dataProviderGuid;
		public event ProjectLoadingProgressEventHandler OnProjectLoadingProgressChanged;
		/// <summary>
		/// Null until AsBuiltUtility invokes SetDisposeHandle during InitializeProjectFile; Reload
		/// and Close pass whatever is stored, which is null if InitializeProjectFile never ran on
		/// this instance.
		/// </summary>
		private DisposableHandle projectRecoveryDisableHandle;

		string projectFilePath = string.Empty;

		public  QuantumDomainObjectProvider()
		{
            dataProviderGuid = Guid.NewGuid();
		}
		
		public Guid Guid =>dataProviderGuid;

		public string ProjectFilePath 
		{
			get { return projectFilePath; }
			private set { projectFilePath = value; }
		}

		/// <summary>
		/// Resolved from the shared BelridorLogging logger for this type on every access.
		/// </summary>
		private static Microsoft.Extensions.Logging.ILogger<QuantumDomainObjectProvider> Log => BelridorLogging<QuantumDomainObjectProvider>.Log;

		#region Methods
		/// <summary>
		/// The path is recorded before the project is opened, so progress events raised during
		/// opening already carry it in their arguments.
		/// </summary>
		public void InitializeProjectFile(string projectFilePath, ProductType productType = ProductType.Unknown)
		{
			this.projectFilePath = projectFilePath;
			AsBuiltUtility.InitializeProjectFile(projectFilePath,
				SetDisposeHandle, OnConversionStepDone, OnPostConversionStepDone, productType);
		}
		


		public void ReloadDataProvider()
		{
			// Reuses the stored path and recovery handle, so it relies on InitializeProjectFile
			// having run on this same instance.
			AsBuiltUtility.ReloadDataProvider(projectFilePath, projectRecoveryDisableHandle, OnConversionStepDone, OnPostConversionStepDone);
		}

		public void CloseDataProvider()
		{
			AsBuiltUtility.CloseDataProvider(projectRecoveryDisableHandle, null);
		}

		/// <summary>
		/// Saves the open project first and only then exports it to filePath, so the export starts
		/// from the just-saved state; a failure in either step is logged and rethrown unchanged.
		/// </summary>
		public void SaveAs(string filePath)
		{
		    try
		    {
				Project.SaveProject(false, true);
                ProjectFileManagerDAO.ProjectFileManager.ExportProject(filePath);
		    }
		    catch (Exception ex)
		    {
                Log.LogError(ex);
		        throw;
		    }
		}
		public List<GraphicalSheet> GetFloors()
		{
			return AsBuiltUtility.GetFloors();
		}

		public DomainObjectBase FetchDomainObject(ObjectType objectType, uint Id)
		{
			return AsBuiltUtility.FetchDomainObject(objectType, Id);
		}

		public List<Area> GetLeafAreas(uint floorID)
		{
			return AsBuiltUtility.GetLeafAreas(floorID);
		}

		public bool IsStandaloneDevice(ProjectDomainObjectBase device)
		{
			return AsBuiltUtility.IsStandaloneDevice(device);
		}

		public List<Fixture> GetAllShadeFixtures()
		{
			return AsBuiltUtility.GetAllShadeFixtures();
		}

		public ShadeFixture AddShadeFixture(Belridor.Gulliver.InfoObjects.ModelInfo.ShadeType shadeType, Belridor.Gulliver.InfoObjects.ModelInfo.ShadeCommunicationType shadeCommunicationType)
		{
            try
            {
				return Project.Fetch().AddNewShadeFixture(shadeType, shadeCommunicationType);
			}
            catch (Exception ex)
            {
                Log.LogError(ex);
                throw;
            }
		}

		public List<DeviceTemplateReadOnly> GetAllDeviceTemplates()
		{

			return AsBuiltUtility.GetAllDeviceTemplates();
		}

		/// <summary>
		/// Looks up the template from the model info with the true flag, then fetches it again by
		/// that template's own parameters, and returns the second result.
		/// </summary>
		public  DeviceTemplateReadOnly AddDeviceTemplate(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo)
		{
			try
			{
				DeviceTemplateReadOnly deviceTemplateReadOnly;
				// first get and then if not found create.
					 deviceTemplateReadOnly =
					DeviceTemplateFactory.Instance.GetTemplate(modelInfo, true);
                return DeviceTemplateFactory.Instance.GetTemplate(deviceTemplateReadOnly.GetParameters());
			}
			catch (Exception ex)
			{
                Log.LogError(ex);
                throw;
			}
		}

		public IList<AreaTemplate> GetAllAreaTemplates()

		{
		    try
		    {
		        return Project.Fetch().GetAreaTemplates().ToList();
            }
		    catch (Exception ex)
		    {
                Log.LogError(ex);
                throw;
		    }
		}

		public IList<Riser> GetAllRisers()
		{
		    try
		    {
		        return Project.Fetch().GetRisers().ToList();
		    }
		    catch (Exception ex)
		    {
                Log.LogError(ex);
                throw;
		    }
		}

        public void AssignGraphicalAreaToRiser(Riser riser, GraphicalArea graphicalArea)
		{
		    try
		    {
		        riser.AssignGraphicalArea(graphicalArea);
		    }
		    catch (Exception ex)
		    {
                Log.LogError(ex);
                throw;
		    }
        }

		/// <summary>
		/// Creates the riser under the given name, then assigns the area through
		/// AssignGraphicalAreaToRiser. An assignment failure is therefore logged by that method and
		/// again here before it propagates.
		/// </summary>
		public Riser AddNewRiserForGraphicalArea(string name, GraphicalArea graphicalArea)
		{
		    try
		    {
                Riser riser =Project.Fetch().AddNewRiser(name);
                AssignGraphicalAreaToRiser(riser,graphicalArea);
                return riser;
            }
		    catch (Exception ex)
		    {
                Log.LogError(ex);
                throw;
		    }
		}

		

		

		public RFI AddNewRFI(Area area, RFICommandParameters rfiCommandParameters)
		{
		    try
		    {
		        return Project.Fetch().AddNewRFIForArea(area, rfiCommandParameters);
		    }
		    catch (Exception ex)
		    {
                Log.LogError(ex);
                throw;
		    }
		}

        public List<SensorBase> GetAllSensorsInArea(uint sourceParentID)
		{
			return AsBuiltUtility.GetAllSensorsInArea(sourceParentID);
		}
        public List<Enclosure> GetAllEnclosuresInArea(uint sourceParentID)
        {
            return AsBuiltUtility.GetAllEnclosuresInArea(sourceParentID);
        }

        public List<ControlStation> GetAllControlStationsInArea(uint sourceParentID)
        {
            return AsBuiltUtility.GetAllControlStationsInArea(sourceParentID);
        }

        public void AssignAreaToRFI(RFI rfi, Area area)
		{
		    try
		    {
		        rfi.AssignArea(area);
		    }
		    catch (Exception ex)
		    {
                Log.LogError(ex);
                throw;
		    }
		}

		public bool DoesQuantumSupportsShadeStampings()
		{
			return DatabaseVersionManager.CurrentProjectOriginalVersion.GUIVersion.MajorVersion >= 4 || (DatabaseVersionManager.CurrentProjectOriginalVersion.GUIVersion.MajorVersion == 3 && !(DatabaseVersionManager.CurrentProjectOriginalVersion.GUIVersion.MinorVersion < 3));
		}

		public bool DoesQuantumSupportsShadeTemplates()
		{
			return DatabaseVersionManager.CurrentProjectOriginalVersion.GUIVersion.MajorVersion > 2 && (DatabaseVersionManager.CurrentProjectOriginalVersion.GUIVersion.MinorVersion > 3);
		}

		public void ChangeShadeType(Belridor.Gulliver.InfoObjects.ModelInfo.ShadeType shadeType)
		{
			Project.Fetch().ChangeShadeType(shadeType);
		}

		public IList<RFI> GetAllRFIs()
		{
		    try
		    {
		        return Project.Fetch().GetRFIs().ToList();
		    }
		    catch (Exception ex)
		    {
                Log.LogError(ex);
                throw;
		    }
		}
		public Project GetProject()
		{
            return Project.Fetch();
		}
		#endregion

		#region Private
		/// <summary>
		/// Converts step counts to a whole percentage using integer division, capped at 100. For
		/// example, 3 of 8 steps gives 300 / 8 = 37, while 9 of 8 gives 112, which is capped to
		/// 100. Nothing is computed when no handler is attached.
		/// </summary>
		private void OnConversionStepDone(int doneSteps, int totalSteps)
		{
			if (OnProjectLoadingProgressChanged != null)
			{
                var progress = Math.Min((doneSteps * 100) / totalSteps, 100);
				OnProjectLoadingProgressChanged.Invoke(new LoadingProgressEventArgs(ProgressStage.UpgradingDatabase, ProjectFilePath, progress, totalSteps));
			}
		}

		/// <summary>
		/// Same arithmetic as OnConversionStepDone, but reported under the PostUpgradeDatabase
		/// stage.
		/// </summary>
		private void OnPostConversionStepDone(int doneSteps, int totalSteps)
		{
			if (OnProjectLoadingProgressChanged != null)
			{
                var progress = Math.Min((doneSteps * 100) / totalSteps, 100);
                OnProjectLoadingProgressChanged.Invoke(new LoadingProgressEventArgs(ProgressStage.PostUpgradeDatabase, ProjectFilePath, progress, totalSteps));
			}
		}

		/// <summary>
		/// Callback handed to AsBuiltUtility; it keeps the handle it receives for later Reload and
		/// Close calls and returns that same handle to the caller.
		/// </summary>
		private DisposableHandle SetDisposeHandle(DisposableHandle projectRecoveryDisableHandle)
		{
			return this.projectRecoveryDisableHandle = projectRecoveryDisableHandle;
		}

#endregion
	}
}
