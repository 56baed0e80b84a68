  /*
   * Takes a snapshot of one scene as a map from zone display name to the text that the scene sets
   * for that zone, for use in reports and in comparisons between scenes. The constructor walks the
   * scene's preset assignments. For each zone or shade group it turns the assignment command into
   * a display value. An area-wide LoadControllersSync assignment sets every zone of that area to
   * the localized "On" text. Equals treats two snapshots as equal when they hold the same zone
   * names with equal values, whatever their scene names.
   */
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Belridor.Gulliver.CoreInfrastructure;
  using Belridor.Gulliver.Infrastructure;
  using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
  using Belridor.Gulliver.Infrastructure.I18N;
  using Belridor.Gulliver.InfoObjects.ReferenceInfo;
  using Belridor.Gulliver.InfoObjects;

  namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
  {
      public class AreaSceneDTO
      {
          public AreaSceneDTO(Scene scene)
          {
              {
                  Name = scene.Name;
                  var zoneValueMap = new Dictionary<Zone, ICellValueProvider>();
                  // Assignments that are neither zone nor shade-group targets, nor an area sync,
                  // add nothing to the map.
                  foreach (PresetAssignment presetAssignment in scene.ObservablePresetAssignments)
                  {
                      if (presetAssignment.AssignableObjectType == AssignObjectType.Zone || presetAssignment.AssignableObjectType == AssignObjectType.ShadeGroup)
                      {
                          // Shade-group assignments are cast to Zone as well, so both kinds share
                          // one map.
                          var observableZone = (Zone)presetAssignment.AssignableObject;
                          AssignmentCommandParameter assignmentCommandParameter = null;
                          // This empty provider stays in place for any command type the switch
                          // does not handle, and for any case whose parameter is missing.
                          ICellValueProvider assignedValue = CellValueProviderFactory.CreateProvider(string.Empty); ;

                          switch (presetAssignment.AssignmentCommandType)
                          {
                              case AssignmentCommandType.Off:
                                  {
                                      assignedValue = CellValueProviderFactory.CreateProvider(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Primitive_StaticText_Off, null));
                                      break;
                                  }

                              case AssignmentCommandType.RaiseLower:
                                  {
                                      assignmentCommandParameter = presetAssignment.ObservableAssignmentCommandParameters.FirstOrDefault(acp => acp.ParameterType == AssignmentCommandParameterType.LevelValue);
                                      if (null != assignmentCommandParameter)
                                      {
                                          assignedValue = CellValueProviderFactory.CreateProvider(assignmentCommandParameter.ParameterValue.ToString());
                                      }
                                      // Tunable white zones get a Kelvin suffix, so a level of
                                      // "3000" is shown as "3000 K". If no level parameter is
                                      // found, the suffix is appended to the empty default
                                      // instead.
                                      if (observableZone.ControlType == ControlType.TunableWhiteLight)
                                      {
                                          assignedValue = CellValueProviderFactory.CreateProvider(assignedValue.GetValue().ToString() + " K");
                                      }
                                      break;
                                  }
                              case AssignmentCommandType.ColorLevel:
                                  {
                                      assignedValue = CellValueProviderFactory.CreateProvider(ColorValueFormatter.GetColorLevelValueForReport(presetAssignment));
                                      break;
                                  }
                              case AssignmentCommandType.SetLevel:
                                  {
                                      assignmentCommandParameter = presetAssignment.ObservableAssignmentCommandParameters.FirstOrDefault(acp => acp.ParameterType == AssignmentCommandParameterType.SetLevelValue);
                                      if (null != assignmentCommandParameter)
                                      {
                                          // The SetLevel parameter value is cast to the
                                          // switched-load level type, and its display string comes
                                          // from its I18N attribute.
                                          assignedValue = CellValueProviderFactory.CreateProvider(((LevelValuesForSwitchedLoad)assignmentCommandParameter.ParameterValue).GetValueString(typeof(I18NInformationAttribute)));
                                      }
                                      break;
                                  }
                              case AssignmentCommandType.LevelStep:
                                  {
                                      assignmentCommandParameter = presetAssignment.ObservableAssignmentCommandParameters.FirstOrDefault(acp => acp.ParameterType == AssignmentCommandParameterType.LevelStepLoadType);
                                      if (null != assignmentCommandParameter)
                                      {
                                          // LevelStep values are read as fan-speed levels, and
                                          // their text comes from the same I18N attribute lookup.
                                          assignedValue = CellValueProviderFactory.CreateProvider(((LevelValuesForFanSpeedControlType)assignmentCommandParameter.ParameterValue).GetValueString(typeof(I18NInformationAttribute)));
                                      }
                                      break;
                                  }
                          }

                          // An individual assignment replaces any value already mapped for the
                          // zone, for example one set by an area sync.
                          zoneValueMap[observableZone] = assignedValue;
                      }
                      else if (presetAssignment.AssignableObjectType == AssignObjectType.Area && presetAssignment.AssignmentCommandType == AssignmentCommandType.LoadControllersSync)
                      {
                          Area observableArea = (Area)presetAssignment.AssignableObject;
                          // Every zone of the synced area is added with the "On" text, unless
                          // the zone is already mapped.
                          observableArea.ObservableZones.ForEach(zone =>
                          {
                              if (!zoneValueMap.ContainsKey(zone))
                              {
                                  zoneValueMap.Add(zone, CellValueProviderFactory.CreateProvider(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Primitive_StaticText_On, null)));
                              }
                          });
                      }
                  }

                  // Entries are sorted by control type and then by display name before the map is
                  // rebuilt, and the keys change from Zone objects to display names. ToDictionary
                  // throws if two zones share a display name.
                  ZoneValueMap = zoneValueMap.OrderBy(kvp =>
                                                      (
                                                          kvp.Key.ControlType,
                                                          kvp.Key.DisplayName
                                                      )).ToDictionary(k => k.Key.DisplayName, v => v.Value);
              }
          }
          public override bool Equals(object obj)
          {
              var other = obj as AreaSceneDTO;
              // Maps of different sizes are rejected straight away, so the loop below only has to
              // look for this side's keys in the other map.
              if (null == other || ZoneValueMap.Count != other.ZoneValueMap.Count)
              {
                  return false;
              }

              foreach (var zoneMapPair in ZoneValueMap)
              {
                  // Because keys are unique, this finds at most one pair; if there is none, the
                  // two scenes differ.
                  var matchingOtherPairs = other.ZoneValueMap.Where(p => p.Key == zoneMapPair.Key);
                  if (!matchingOtherPairs.Any())
                  {
                      return false;
                  }
                  foreach (var otherPair in matchingOtherPairs)
                  {
                      // Values are compared through ReportUtilities.AreEqual on each provider's
                      // GetValue result, not by comparing the provider objects.
                      if (!ReportUtilities.AreEqual(zoneMapPair.Value.GetValue(), otherPair.Value.GetValue()))
                      {
                          return false;
                      }
                  }
              }

              return true;
          }

          public override int GetHashCode()
          {
              // Combines the zone names in an order-independent way, so equal snapshots hash alike.
              int hash = ZoneValueMap.Count;
              foreach (var key in ZoneValueMap.Keys)
              {
                  hash ^= key.GetHashCode();
              }
              return hash;
          }

          public string Name { get; private set; }
          public Dictionary<string, ICellValueProvider> ZoneValueMap { get; private set; }
      }
  }
