/*
 * Typed object type whose FromJson yields T expressions, which BridjField<T> uses to parse values.
 */
using System.Text.Json;

namespace Belridor.CodeGen.ModelBridj.Bridj
{
    public abstract record BridjObjectType<T> : BridjObjectType where T : class
    {
        public abstract override BridjExpressionBase<T> FromJson(BridjExpressionContext context, JsonElement value);

        public ListObjectType<T> ListType() => List(this);
    }
}
