/*
 * The stored procedure, parameter and column names of the package query that ProductInfo reads
 * through (the product's packages and their models). Declared nowhere in the first commit; written
 * from its caller, with names in the form of the other catalogue queries.
 */
namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    internal static class SPConstants
    {
        internal const string FETCH_PACKAGES = "sel_PackageInfos";
        internal const string INP_PARAM_PRODUCT_INFO_ID = "@InpProductInfoID";
        internal const string OP_PACKAGE_MODELINFO_ID = "ModelInfoID";
    }
}
