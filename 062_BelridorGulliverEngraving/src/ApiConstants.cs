/*
 * Holds the header names, the base service address, and the engraving style and alignment strings
 * that the engraving request and display code rely on. PStoreService builds its Authorization
 * header from the two security keys and puts the base address in front of every call.
 */
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.Engraving;

public static class ApiConstants
{
    #region Security Authorization 

    public const string AuthorizationBearerKey = "Bearer";
    public const string AuthorizationKey = "Authorization";


    #endregion


    #region Urls

    /// <summary>
    /// Read once, on first use of the class, through the connection provider. Each PStoreService
    /// call appends its own relative path to it.
    /// </summary>
    public static readonly string PStoreEngravingApimURL = BelridorServiceConnectionUrlProvider.GetConnectionString("PStoreEngravingApimURLKey");


    #endregion

    #region Engraving 

    /// <summary>
    /// EngravingInfo.GetAliasText compares Engraving_Style to the text_only value without regard to
    /// case.
    /// </summary>
    public static readonly string EngravingStyleTextOnly = "text_only";
    public static readonly string EngravingStyleIconOnly = "icon_only";
    public static readonly string EngravingStyleLargeIconOnly = "large_icon_only";
    public static readonly string EngravingStyleTextAndIcon = "text_and_icon";
    public const string EngravingHorizontalAlignmentLeftKey = "Left";
    public const string EngravingHorizontalAlignmentCentertKey = "Center";
    public const string EngravingHorizontalAlignmentRightKey = "Right";
    public const string EngravingVerticalAlignmentTopKey = "Top";
    public const string EngravingVerticalAlignmentCenterKey = "Center";

    #endregion

    #region Engraving info request


    public const int IgnoreGangNumber = -1;


    #endregion




}
