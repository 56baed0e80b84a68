/*
 * Bundles the resource an expression is evaluated in with its containing record type, and forwards
 * output and the file, folder, root and macro scopes to that resource, so one object carries the
 * whole evaluation scope.
 */
using System.Text.Json;

namespace Belridor.CodeGen.ModelBridj.Bridj
{
    public class BridjExpressionContext
    {
        public BridjExpressionContext(BridjResourceBase resource, IBridjRecordDefinition containingRecordType)
        {
            Resource = resource;
            ContainingRecordType = containingRecordType;
        }

        public BridjResourceBase Resource { get; }

        public IBridjRecordDefinition ContainingRecordType { get; }

        public IBridjOutput Output => Resource.Output;

        public BridjResourceBase FileResource => Resource.FileResource;

        public BridjResourceBase FolderResource => Resource.FolderResource;

        public BridjResourceRoot RootResource => Resource.RootResource;

        public BridjMacro ContainingMacro => Resource.ContainingMacro;
    }
}
