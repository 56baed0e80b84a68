/*
 * Keeps the ordered, weighted list of major transfer steps for the current communication mode, as
 * one shared instance. The constructor subscribes to configuration changes and then fills the
 * table. A change of CommunicationMode clears the table and refills it, so weights and step
 * numbers follow the mode. Callers read a step's weight, its 1-based number and the total count
 * from this one table. Code in the assembly may also clear it and add its own steps. The built-in
 * weights add up to 100 in either mode.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Transfer.TransferDetails
{
	[BelridorLogging]
	public class MajorStepInfo
	{
	    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
	    private class LogT { }

		/// <summary>
		/// Have to use Instance for a singleton because it is also switching between online and offline mode.
		/// </summary>
		private static MajorStepInfo majorStepInfo;
		/// <summary>
		/// Weight returned for any state that is not in the table.
		/// </summary>
		private const int NoWeight = 0;

		/// <summary>
		/// Order matters here: GetMajorStepNumber numbers steps by their position among the keys.
		/// </summary>
		private readonly Dictionary<TransferState, int> stepToWeightDictionary = new Dictionary<TransferState, int>();

		/// <summary>
		/// Single instance of MajorStepInfo for the entire GullIver App.
		/// </summary>
		public static MajorStepInfo Instance
		{
			get
			{
				// Created on first access; the instance then lives on and stays subscribed to
				// configuration changes.
				if(majorStepInfo == null)
				{
					majorStepInfo = new MajorStepInfo();
				}

				return majorStepInfo;
			}
		}

		private MajorStepInfo()
		{
			// Subscribing here means a later mode switch rebuilds the table without any caller
			// having to act.
			GulliverConfiguration.Instance.PropertyChanged += new PropertyChangedEventHandler(GulliverConfiguration_PropertyChanged);
			this.InitializeStepToWeightDictionary();
		}
			   
		/// <summary>
		/// Gets the weight of a particular transfer state's major step
		/// </summary>
		/// <param name="transferState">The transfer state when we have to determine the weight</param>
		/// <returns>Returns the weight of a particular transfer state's major step. Will return NoWeight weight if it does not exist.</returns>
		public int GetMajorStepWeight(TransferState transferState)
		{
			int weight = NoWeight;
			// An unknown state is logged as a warning and yields 0 rather than throwing.
			if(!this.stepToWeightDictionary.ContainsKey(transferState))
			{
				Log.LogWarning("The specified transfer step : {TransferState} has not been implemented.", transferState);
			}
			else
			{
				weight = this.stepToWeightDictionary[transferState];
			}

			return weight;
		}

		/// <summary>
		/// Gets the major step number for a specific transfer state
		/// </summary>
		/// <param name="transferState">The transfer state for which the major step number should be determined.</param>
		/// <returns>Returns the major step number for the specific transfer state. Will return 0 if does not exist.</returns>
		public int GetMajorStepNumber(TransferState transferState)
		{
			if(!this.stepToWeightDictionary.ContainsKey(transferState))
			{
				Log.LogWarning("The specified transfer step : {TransferState} has not been implemented.", transferState);
			}

			// The number is the key's position in the Keys enumeration plus one; for a state not
			// in the table IndexOf gives -1, so the result is 0.
			return this.stepToWeightDictionary.Keys.ToList().IndexOf(transferState) + 1;
		}

		/// <summary>
		/// Gets the total count of transfer major steps.
		/// </summary>
		/// <returns>Total count of transfer major steps.</returns>
		public int GetTotalNumberOfMajorSteps()
		{
			// 7 in online mode and 2 in offline mode, or however many steps were added after a
			// clear.
			return this.stepToWeightDictionary.Count;
		}

		/// <summary>
		/// Checks to see if the major step exists in GULLIVER.
		/// </summary>
		/// <param name="transferState">The transfer state that should be checked</param>
		/// <returns>Returns true if the specified transfer state exists in the collection of transfer states maintained by Gulliver.</returns>
		public bool ExistsMajorStep(TransferState transferState)
		{
			if(this.stepToWeightDictionary.ContainsKey(transferState))
			{
				return true;
			}

			return false;
		}

		private void GulliverConfiguration_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Other property changes leave the table untouched; a mode change also discards any
			// steps added through AddToStepToWeightDictionary.
			if(e.PropertyName == "CommunicationMode")
			{
				this.InitializeStepToWeightDictionary();
			}
		}

		/// <summary>
		/// Online weights: 3 + 3 + 10 + 47 + 23 + 8 + 6 = 100; offline weights: 25 + 75 = 100, so
		/// each weight reads as a share of the whole transfer.
		/// </summary>
		private const int ProcessorValidationWeight = 3;
		private const int PreCompileWeightForOnlineMode = 3;
		private const int TweakAndSync = 10;
		private const int WriteFileWeightForOnlineMode = 47;
		private const int SendFilesWeight = 23;
		private const int CompleteTransferWeight = 8;
		private const int PostTransferWeightForOnlineMode = 6;
		private const int PreCompileWeightForOfflineMode = 25;
		private const int WriteFileWeightForOfflineMode = 75;

		private void InitializeStepToWeightDictionary()
		{
			// Cleared first so that rebuilding after a mode switch doesn't fail on duplicate keys
			// in Add.
			this.stepToWeightDictionary.Clear();
			// Case-insensitive, culture-invariant match: "offline" or "OFFLINE" selects offline,
			// and any other value, null included, falls through to online.
			if(string.Compare(GulliverConfiguration.Instance.CommunicationMode, "Offline", true, I18NManager.InvariantCulture) == 0)
			{
				//Offline
				this.stepToWeightDictionary.Add(TransferState.PreCompile, PreCompileWeightForOfflineMode);
				this.stepToWeightDictionary.Add(TransferState.WriteFile, WriteFileWeightForOfflineMode);
			}
			else
			{
				//Online
				this.stepToWeightDictionary.Add(TransferState.ProcessorValidation, ProcessorValidationWeight);
				// The order of these Adds is the order GetMajorStepNumber counts in, starting with
				// ProcessorValidation as 1.
				this.stepToWeightDictionary.Add(TransferState.PreCompile, PreCompileWeightForOnlineMode);
				this.stepToWeightDictionary.Add(TransferState.TweakAndSync, TweakAndSync);
				this.stepToWeightDictionary.Add(TransferState.WriteFile, WriteFileWeightForOnlineMode);
				this.stepToWeightDictionary.Add(TransferState.SendFiles, SendFilesWeight);
				this.stepToWeightDictionary.Add(TransferState.CompleteDatabaseTransfer, CompleteTransferWeight);
				this.stepToWeightDictionary.Add(TransferState.PostTransferOnline, PostTransferWeightForOnlineMode);
			}
		}

		/// <summary>
		/// This method allows the transfer state and the major step to be added from the outside into the TransferState and major step repository.
		/// </summary>
		/// <param name="transferState">Transfer State that needs to be added</param>
		/// <param name="weight">Weight of the major step</param>
		internal void AddToStepToWeightDictionary(TransferState transferState, int weight)
		{
			// Dictionary.Add throws ArgumentException if the state is already present; a new step
			// is counted after the existing ones.
			this.stepToWeightDictionary.Add(transferState, weight);
		}

		/// <summary>
		/// This method permits clearing the entire transfer state repository so that plugins can add and complete transfer.
		/// </summary>
		internal void ClearStepToWeightDictionary()
		{
			// Leaves the table empty, so the total is 0 and every state gets weight 0 with a
			// warning until steps are added; a later mode change restores the built-in steps.
			this.stepToWeightDictionary.Clear();
		}
	}
}
