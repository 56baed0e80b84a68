/*
 * Defines the contract MergeProcessor depends on: merge two database files into an output path,
 * report success as a bool, and publish status text through an event.
 */
using System;
using System.Linq;

namespace Belridor.DatabaseMerge.MergeStrategy
{
    /// <summary>
    /// This is an interface to decouple merge process from the actual implementation of the strategy.
    /// Since, we are using move based modular approach instead of monolithic approach to write a merge routine,
    /// this layer adds one more level of abstraction, for ease of debugging as well ensuring contracts between
    /// modules are properly defined. In a nutshell, this will help clearly define the request and response to the
    /// merge routine and any number of fine grained steps can be handle underneath the class implementing 
    /// this interface.
    /// </summary>
    internal interface IMergeDbStrategy
    {
        #region Properties
        /// <summary>
        /// MergeProcessor sets this before the first merge of each run.
        /// </summary>
        bool PreserveRootArea { get; set; }
        #endregion
        #region Methods
        /// <summary>
        /// The output path may equal databaseAFileName, because later rounds pass the temporary
        /// file as both. A false result stops the merge run.
        /// </summary>
        bool Merge(string databaseAFileName, string databaseBFileName, string outputFileName);
        event Action<string> StatusUpdateEvent;
        #endregion
    }
}
