/*
 * Keeps one data file object per system id, creating it on the first request and returning the
 * same instance afterward. New files come from the factory passed to the constructor, or else from
 * Activator with the id as the only constructor argument. Dispose disposes every cached file and
 * empties the cache. The list is read and written without locking.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.ProcessorInformation;
using Belridor.Gulliver.Infrastructure.ProgressNotifier;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

namespace Belridor.Gulliver.Infrastructure.ProcessorSystemDataWriter
{
    /// <summary>
    /// This class wraps all handling of processor system data files.  Native code in DCE takes care of merging our load and saves into the main database.  Since the files are small, 
    /// we do not use an SDMEssion.
    /// </summary>
    [BelridorLogging]
    public class ProcessorSystemFileManager<T> : IDisposable
        where T : IProcessorSystemDataFile
    {
        #region Data Members
		private readonly Func<uint, T> dataFileFactory;
		private readonly List<T> processorSystemDataFiles = new List<T>();
        #endregion

        #region Construction / Destruction
        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessorSystemFileManager"/> class.
        /// </summary>
        public ProcessorSystemFileManager()
			: this(CreateDefaultSystemDataFile)
        {
        }

		public ProcessorSystemFileManager(Func<uint, T> dataFileFactory)
		{
			// A null factory falls back to the Activator default, so dataFileFactory is never
			// null.
			this.dataFileFactory = dataFileFactory ?? CreateDefaultSystemDataFile;
		}
        #endregion

		#region Public Methods
		private T CreateSystemDataFile(uint systemObjectID)
		{
			return dataFileFactory(systemObjectID);
		}

		private static T CreateDefaultSystemDataFile(uint systemObjectID)
		{
			// T needs a public constructor that accepts a uint. Without one, Activator throws
			// MissingMethodException at the first lookup of a new id, not when the manager is
			// built.
			return (T)Activator.CreateInstance(typeof(T), systemObjectID);
		}

		public T GetProcessorSystemDataFile(uint systemObjectId)
		{
			// A linear search by SystemId over the cached files; a miss below creates and caches
			// the file, so later calls with the same id return that instance.
			var processorSystemDataFile = processorSystemDataFiles.FirstOrDefault(
				file => file.SystemId == systemObjectId);

			if (processorSystemDataFile == null)
			{
				processorSystemDataFile = CreateSystemDataFile(systemObjectId);
				processorSystemDataFiles.Add(processorSystemDataFile);
			}
			return processorSystemDataFile;
		}

    	private void DisposeSystemFiles()
		{
			try
			{
				// The try surrounds the whole loop, so an exception from one file's Dispose ends
				// the loop at that file and is logged instead of thrown.
				foreach (var file in processorSystemDataFiles)
				{
					file.Dispose();
				}
			}
			catch (Exception ex)
            {
                Log.LogError(ex);
				// This is a bit sloppy but we don't want non-critical exceptions bubbling up the chain to the view
			}
		}
        #endregion

        #region IDisposable pattern
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool isDisposed = false;

        protected virtual void Dispose(bool disposing)
        {
            // isDisposed turns repeated Dispose calls into no-ops, and with disposing false
            // nothing is touched.
            if (!isDisposed)
            {    
                    if (disposing)
                    {
                        DisposeSystemFiles();
						processorSystemDataFiles.Clear();
                    }
                isDisposed = true;
            }
        }
        #endregion

        private static ILogger<ProcessorSystemFileManager<T>> Log
        {
            get { return BelridorLogging<ProcessorSystemFileManager<T>>.Log; }
        }
    }
}
