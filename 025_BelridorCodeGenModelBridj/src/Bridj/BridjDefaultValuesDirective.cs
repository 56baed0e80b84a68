/*
 * Handles the "all" directive. Apply does nothing, and on completion the content is read as a
 * record of the type named by the argument and stored as that type's defaults on the resource.
 */
using System.Text.Json;

namespace Belridor.CodeGen.ModelBridj.Bridj
{
  public class BridjDefaultValuesDirective : IBridjDirectiveHandler
  {
    public string Directive => "all";

    public void ApplyDirective(BridjResourceBase resource, string arg, JsonElement content)
    { }

    public void CompleteDirective(BridjResourceBase resource, string arg, JsonElement content)
    {
      ArgumentException.ThrowIfNullOrEmpty(arg);
      var rd = resource.GetRecordDefinition(arg);

      var expressionContext = new BridjExpressionContext(resource, rd);
      BridjRecordContents record = new(rd);
      record.InitFromObject(expressionContext, content);

      // A second directive for the same type replaces the earlier defaults.
      resource.Defaults[arg] = record;
    }
  }
}
