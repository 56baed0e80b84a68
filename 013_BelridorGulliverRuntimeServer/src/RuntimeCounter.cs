/*
 * Exposes the process's diagnostic counters through one remotable object that only forwards reads
 * and clears to DiagnosticDataManager.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.Diagnostics;

namespace Belridor.Gulliver.RuntimeServer
{
    public class RuntimeCounter : MarshalByRefObject, IRuntimeCounter
    {
        #region Instance Variables

        static object instanceLocker = new object();
        private static RuntimeCounter instance;
        #endregion

        #region Constructor

        private RuntimeCounter() { }

        /// <summary>
        /// Created lazily under a lock that is taken on every access, so concurrent first calls
        /// still yield a single instance.
        /// </summary>
        public static IRuntimeCounter Instance
        {
            get
            {
                lock (instanceLocker)
                {
                    if (instance == null)
                        instance = new RuntimeCounter();
                    return instance;
                }
            }
        }
        #endregion

        #region IRuntimeCounter Members

        public void ClearData()
        {
            // Clears all data held by DiagnosticDataManager, not just data read through this
            // object.
            DiagnosticDataManager.ClearAllData();
        }

        public ReadOnlyCollection<DiagnosticDatumBase> GetData()
        {
            return DiagnosticDataManager.GetData();
        }
        #endregion
    }
}
