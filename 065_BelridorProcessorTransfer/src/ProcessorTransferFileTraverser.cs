/*
 * Holds the state that one traverser instance carries across this partial class: lists of writers
 * keyed by Type, a flat list of static data writers, and a transfer status object. The constructor
 * only stores the status object, so the three writer collections stay null until something assigns
 * them.
 */
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.NetworkFormatter;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ProcessorSystemDataWriter;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.SQLiteDataWriters;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Belridor.ProcessorTransfer
{
    [BelridorLogging]
    public partial class ProcessorTransferFileTraverser : IDataTraverser
    {
        /// <summary>
        /// Maps a Type to a list, so one Type can have several SQLiteDataWriterBase writers.
        /// </summary>
        Dictionary<Type, List<SQLiteDataWriterBase>> sqliteDataProviderTypeAndWriters;
        /// <summary>
        /// Has the same Type-to-list shape as the field above but holds SQLiteDBDataWriterBase
        /// writers, keeping the two writer kinds in separate lookups.
        /// </summary>
        Dictionary<Type, List<SQLiteDBDataWriterBase>> sqliteDBDataProviderTypeAndWriters;
        IList<SQLiteStaticDataWriterBase> sqliteStaticDataWriters;

        /// <summary>
        /// Being readonly, the status object passed to the constructor stays the one this instance
        /// reports on for its whole life.
        /// </summary>
        readonly TransferStatusObject transferStatusObject;

        /// <summary>
        /// Does no null check, so a null status is stored as given.
        /// </summary>
        public ProcessorTransferFileTraverser(TransferStatusObject transferStatusObject)
        {
            this.transferStatusObject = transferStatusObject;
        }
    }
}
