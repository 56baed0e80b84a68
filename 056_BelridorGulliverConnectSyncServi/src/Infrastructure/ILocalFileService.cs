/*
 * Contract for writing, reading, deleting, checking and listing files by name; the container
 * supplies the folder path when the service is resolved.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.ConnectSyncService.Infrastructure
{
    public interface ILocalFileService
    {
        void Write<T>(T data, string fileName);

        public T Read<T>(string fileName);

        void DeleteFile(string fileName);

        bool DoesFileExists(string fileName);

        List<string> GetFiles(string fileName);
    }
}
