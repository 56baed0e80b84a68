/*
 * Declares access to catalog items as streams, by group and key or by key alone, plus a DWG-format
 * check and a listing of catalogs by where-used value.
 */
using System.Collections.Generic;
using System.IO;

namespace Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

public interface ICatalogManager
{
    Stream GetCatalogItem(string group, string key);

    Stream GetCatalogItem(string key);

    bool IsDWGFile(string group, string key);

    List<string> GetAllCatalogs(string whereUsedValue);
}
