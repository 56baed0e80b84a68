/*
 * Start of the ModelBridj generator: loads the data tree, writes the SQL data scripts and the
 * .sqlproj updates, then the id CSV files. Arguments: [dataPath [outputPath]]; a missing one
 * takes the context's default below the \CodeGen\model-bridj\ folder.
 */
using Belridor.CodeGen.ModelBridj.Integration;
using Belridor.CodeGen.ModelBridj.Sql;

namespace Belridor.CodeGen.ModelBridj;

public static class Program
{
    public static void Main(string[] args)
    {
        InfoDataContext context = new InfoDataLoader(args.ElementAtOrDefault(0), args.ElementAtOrDefault(1)).LoadContext();
        new SqlGenerator(context).ProcessDataScripts();
        new InfoCsvGenerator(context).WriteCsv();
    }
}
