/*
 * Wraps a GenesisData instance as a cloud sync source, combining its area and device modifications
 * and looking up area DTOs and devices by ID.
 */
using Belridor.Gulliver.TelsaTra.Dto;
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSyncCommon;

using System;
using System.Collections.Generic;

namespace Belridor.PCDesigner.SystemSync.SyncFromCloud
{
    public record CloudDataSource : ICloudDataSyncSource
    {
        private readonly GenesisData dataSource;

        public CloudDataSource(GenesisData genesisData)
        {
            // A null GenesisData is rejected here with ArgumentNullException.
            dataSource = genesisData ?? throw new ArgumentNullException(nameof(genesisData));
        }

        public DataSyncSourceType SourceType => DataSyncSourceType.Cloud;

        public bool HasData => dataSource.Area.HasData;

        public List<CloudModification> GetCloudModifications(IDiagnosticCollector diagnosticCollector)
        {
            var modifications = new List<CloudModification>();

            // Area modifications come before device ones; a null Area or Device part contributes
            // nothing.
            modifications.AddRange(dataSource.Area?.GetModifications(diagnosticCollector) ?? []);
            modifications.AddRange(dataSource.Device?.GetModifications(diagnosticCollector) ?? []);

            return modifications;
        }

        /// <summary>
        /// Returns null for an unknown ID, as AreaDataSource.GetDTO does.
        /// </summary>
        public NdtAreaDto? GetAreaDTOByXId(string xId)
        {
            return dataSource.Area.GetDTO(xId);
        }

        public MatchedDeviceData? GetDeviceByXId(string xId)
        {
            return dataSource.Device.GetDevice(xId);
        }
    }
}
