/*
 * Refreshes the IPL version map of processor systems by pinging them in two passes around a
 * recalculation, and reports progress through two events. Every public entry point ends up in
 * UpdateIPLVersionForProcessorSystemsInternal on the lazily created singleton. The first pass
 * pings each eligible system so processor versions are recorded. IPLVersionManager then
 * recalculates the system version map, and a second pass pings again against the new map. Progress
 * covers 2n steps for n systems, cancellation is checked before each ping and between phases, and
 * the async entry point runs the same work on a thread-pool thread, so event handlers run there
 * too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System.Threading;
using System.ComponentModel.Design;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    /// <summary>
    /// Carries the hint text and the absolute progress value to show; one instance is raised before
    /// each ping step.
    /// </summary>
    public class ProcessorSystemPingUpdateEventArgs : EventArgs
    {
        public string ProgressBarText;

        /// <summary>
        /// The progress bar value to increment, between 0 and 100
        /// </summary>
        public int ProgressBarValue;

        /// <summary>
        /// Stores both values as given; the value is not checked against the 0 to 100 range.
        /// </summary>
        public ProcessorSystemPingUpdateEventArgs(string progressBarText, int progressBarValue)
        {
            ProgressBarText = progressBarText;
            ProgressBarValue = progressBarValue;
        }
    }

    /// <summary>
    /// Manager class responsible for handling version related update of processors
    /// </summary>
    public class ProcessorVersionManager
    {
        #region Singleton
        /// <summary>
        /// Lock object that guards only the first creation of the singleton.
        /// </summary>
        static object instanceLockObject = new object();
        static ProcessorVersionManager instance;

        /// <summary>
        /// Private, so the Instance getter is the only place an instance is created.
        /// </summary>
        ProcessorVersionManager()
        {
        }
        #endregion Singleton

        /// <summary>
        /// Event triggered on increment progress bar
        /// </summary>
        public event EventHandler<ProcessorSystemPingUpdateEventArgs> IncrementProgressBarChanged;

        /// <summary>
        /// Event triggered on complete progress bar
        /// </summary>
        public event EventHandler CompleteProgressBarChanged;


        #region Public Properties
        /// <summary>
        /// Gets the ProcessorVersionManager singleton
        /// </summary>
        public static ProcessorVersionManager Instance
        {
            get 
            {
                // Double-checked locking: the outer check skips the lock once the instance exists,
                // and the inner check stops two threads that both saw null from each creating an
                // instance.
                if (instance == null)
                {
                    lock (instanceLockObject)
                    {
                        if (instance == null)
                        {
                            instance = new ProcessorVersionManager();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Updates IPL Version For All ProcessorSystems
        /// </summary>
        public static void UpdateIPLVersionForAllProcessorSystems()
        {
            // get all the processor systems and update IPLMap per processor system
            UpdateIPLVersionForProcessorSystems(Project.Fetch().GetDomains()[0].GetChildProcessorSystems().ToList());
        }

        /// <summary>
        /// Updates IPL Version For All ProcessorSystems
        /// </summary>
        /// <param name="processorSystems">list of processor systems</param>
        /// <param name="cancellationToken">allows to cancel the function run</param>
        /// <returns>this task</returns>
        public async static Task UpdateIPLVersionForProcessorSystemsAsync(List<ProcessorSystem> processorSystems, CancellationToken cancellationToken)
        {
            // Task.Run moves the synchronous work to the thread pool; any exception it throws
            // surfaces to the caller when the task is awaited.
            await Task.Run(() =>
            {
                Instance.UpdateIPLVersionForProcessorSystemsInternal(processorSystems, cancellationToken);
            });
        }

        /// <summary>
        /// Updates IPL Version for all processor systems
        /// </summary>
        /// <param name="processorSystems">list of processor systems</param>
        public static void UpdateIPLVersionForProcessorSystems(List<ProcessorSystem> processorSystems)
        {
            // CancellationToken.None can never be cancelled, so this call always runs both passes
            // and the recalculation.
            Instance.UpdateIPLVersionForProcessorSystemsInternal(processorSystems, CancellationToken.None);
        }

        /// <summary>
        /// Steps run in a fixed order: first ping pass, map recalculation, second ping pass, then
        /// the completion event. The second pass depends on the map computed just before it.
        /// </summary>
        private void UpdateIPLVersionForProcessorSystemsInternal(List<ProcessorSystem> processorSystems, CancellationToken cancellationToken)
        {
            // An empty list returns before any event is raised, which also keeps 100 / totalSteps
            // from dividing by zero.
            if (processorSystems.Count == 0)
            {
                return;
            }

            // there are 2n steps, where n is number of processor systems, each step corresponds to progress bar increment
            int totalSteps = processorSystems.Count * 2;
            // The value is reported before each step and raised after it. For 3 systems there are
            // 6 steps with an increment of 100 / 6 = 16, so the reported values are 0, 16 and 32
            // in the first pass and 48, 64 and 80 in the second.
            int progressBarValue = 0;
            // calculate the correct amount to increment in each step
            int progressBarIncrement = 100 / totalSteps;

            // update IPL map in each processor system
            foreach (ProcessorSystem processorSystem in processorSystems)
            {              
                // update current hint text and progress bar
                OnIncrementProgressBarChanged(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GetLiveVersion), progressBarValue);

                // update IPL map in the processor system
                if (ShouldPingProcessor(processorSystem) && !cancellationToken.IsCancellationRequested)
                {
                    ((ProcessorSystemRuntimeDomainObject)processorSystem.RuntimeDomainObject).Ping(cancellationToken);
                }

                // Progress advances even when a system is skipped by ShouldPingProcessor or by
                // cancellation, so both passes always report n steps each.
                progressBarValue += progressBarIncrement;
            }

            // On cancellation this returns without recalculating the map and without raising
            // CompleteProgressBarChanged.
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            // recalculate IPL Version
            IPLVersionManager.Instance.CalculateProcessorSystemVersionMap();

            // Checked again because the recalculation itself takes no token.
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            // update processor system IPL version map again (using newly calculated IPL set)
            foreach (ProcessorSystem processorSystem in processorSystems)
            {
                // update current hint text and progress bar
                OnIncrementProgressBarChanged(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GetLiveVersion), progressBarValue);

                // Same eligibility and cancellation test as the first pass, now running against
                // the recalculated map.
                if (ShouldPingProcessor(processorSystem) && !cancellationToken.IsCancellationRequested)
                {
                    ((ProcessorSystemRuntimeDomainObject)processorSystem.RuntimeDomainObject).Ping(cancellationToken);
                }

                progressBarValue += progressBarIncrement;
            }

            // Raised only when both passes and the recalculation finished without cancellation.
            OnCompleteProgressBarChanged();
        }
        #endregion Public Properties

        /// <summary>
        /// Outside the server application every system is pinged; in the server application only
        /// systems whose activation state is Activated are pinged.
        /// </summary>
        private static bool ShouldPingProcessor(ProcessorSystem processorSystem)
        {
            return !GulliverConfiguration.Instance.CurrentApplicationId.IsServerApplication() ||
                processorSystem.ObjectActivationState == ObjectActivationState.Activated;
        }

        /// <summary>
        /// Updates IPL Version For all ProcessorSystem whose processors are activated
        /// </summary>
        public static void UpdateIPLVersionForProcessorSystemsWithActivatedProcessors()
        {
            // Keeps the first domain's systems in which every assigned processor has a Verified
            // serial number; a system with no assigned processors also passes, because All is true
            // for an empty sequence.
            List<ProcessorSystem> processorSystems = Project.Fetch().GetDomains()[0].GetChildProcessorSystems()
                .Where(ps => ps.ObservableAssignedProcessors.All(proc => proc.SerialNumberState == SerialNumberState.Verified))
                .ToList();

            UpdateIPLVersionForProcessorSystems(processorSystems);
        }

        /// <summary>
        /// Builds fresh event args for each call; with no subscribers nothing happens.
        /// </summary>
        protected void OnIncrementProgressBarChanged(string text, int value)
        {
            if(IncrementProgressBarChanged != null)
            {
                IncrementProgressBarChanged(this, new ProcessorSystemPingUpdateEventArgs(text, value));
            }
        }

        /// <summary>
        /// The completion event carries no data, only EventArgs.Empty.
        /// </summary>
        protected void OnCompleteProgressBarChanged()
        {
            if (CompleteProgressBarChanged != null)
            {
                CompleteProgressBarChanged(this, EventArgs.Empty);
            }
        }
    }
}
