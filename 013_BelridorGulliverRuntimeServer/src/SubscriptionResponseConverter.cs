/*
 * Reads one runtime property out of a status reply object, chosen by the object type and a
 * lowercase property name. Area properties come from OneAreaStatus, except occupancy mode, which
 * is mapped from OneOccupancySettingsDefinition. The variable property comes from
 * OneVariableStatus. Combinations that are not listed give null.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract;
using Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.VariableResourceRepresentation;

namespace Belridor.Gulliver.RuntimeServer
{
     public static class SubscriptionResponseConverter
    {
         /// <summary>
         /// The caller must pass a reply of the type the chosen case expects. With any other type,
         /// the as cast yields null and the member access throws NullReferenceException.
         /// </summary>
         public static object ReadRuntimeProperty(ObjectType objectType, string propertyName, object subscriptionResponse)
         {
             object returnResponse = null;

             switch (objectType)
             {
                 case ObjectType.Area:
                     // Property names are compared exactly, so only lowercase spellings such as
                     // "level" match; any other casing falls through to null.
                     switch (propertyName)
                     {

                         case "instantaneousmaxpower":
                             returnResponse = (subscriptionResponse as OneAreaStatus).AreaStatus.InstantaneousMaxPower;
                             break;
                         case "instantaneouspower":
                             returnResponse = (subscriptionResponse as OneAreaStatus).AreaStatus.InstantaneousPower;
                             break;
                         case "activealertcount":
                             returnResponse = (subscriptionResponse as OneAreaStatus).AreaStatus.ActiveAlertCount;
                             break;
                         case "occupancystatus":
                             returnResponse = (subscriptionResponse as OneAreaStatus).AreaStatus.OccupancyStatus;
                             break;
                         case "occupancymode":
                             // A reply with no enabled state is reported as Disabled.
                             if (!(subscriptionResponse as OneOccupancySettingsDefinition).OccupancySettings.EnabledState.HasValue)
                                 returnResponse = OccupancyMode.Disabled;
                             else
                             {
                                 // Manual maps to OccupancyAndVacancy and Automatic maps to
                                 // Occupancy. Any other EnabledState value leaves the result null.
                                 switch((subscriptionResponse as OneOccupancySettingsDefinition).OccupancySettings.EnabledState.Value)
                                 {
                                     case EnabledState.Disabled:
                                         returnResponse = OccupancyMode.Disabled;
                                         break;
                                     case EnabledState.Manual:
                                         returnResponse = OccupancyMode.OccupancyAndVacancy;
                                         break;
                                     case EnabledState.Automatic:
                                         returnResponse = OccupancyMode.Occupancy;
                                         break;
                                 }
                             }
                             break;
                         case "level":
                             returnResponse = (subscriptionResponse as OneAreaStatus).AreaStatus.Level;
                             break;
                         default:
                             break;
                     }
                     break;
                 case ObjectType.Variable:
                     switch (propertyName)
                     {
                         case "subsystemactivestates":
                             returnResponse = (subscriptionResponse as OneVariableStatus).VariableStatus.SubsystemActiveStates;
                             break;
                         default:
                             break;
                     }
                     break;
                // Object types other than Area and Variable always give null.
                default:
                    break;
             }
             return returnResponse;
         }
    }
}
