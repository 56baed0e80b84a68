  /*
   * Groups areas whose scenes set the same zone values, so that a report can show each distinct
   * scene layout only once. GetAreaSceneGroups builds an AreaSceneDTO for each scene in each area
   * and keeps only scenes that map at least one zone. It then merges a new group into an existing
   * equal group by appending its area name. Equals compares groups by matching scenes by name and
   * comparing each pair with AreaSceneDTO.Equals.
   */
  using System.Collections.Generic;
  using System.Linq;
  namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
  {
      public class AreaSceneGroup
      {
          public AreaSceneGroup(string name)
          {
              Name = name;
              AreaScenes = new List<AreaSceneDTO>();
          }

          static public List<AreaSceneGroup> GetAreaSceneGroups(AreaTemplate areaTemplate)
          {
              List<AreaSceneGroup> areaSceneGroups = new List<AreaSceneGroup>();
              List<Area> areas = new List<Area>();

              // A template expands to all its assigned areas; a non-template is treated as the
              // single area that owns it.
              if (areaTemplate.IsTemplate)
              {
                  areas = areaTemplate.GetAssignedAreas().ToList();
              }
              else
              {
                  areas.Add((Area)areaTemplate.BelridorParent);
              }

              foreach (Area area in areas)
              {
                  AreaSceneGroup newAreaSceneGroup = new AreaSceneGroup(area.Name);
                  foreach (Scene scene in area.SceneController.ObservableScenes)
                  {
                      AreaSceneDTO areaSceneDto = new AreaSceneDTO(scene);
                      // Scenes that set no zone values are dropped, so they never count toward
                      // grouping.
                      if (areaSceneDto.ZoneValueMap.Count > 0)
                      {
                          newAreaSceneGroup.AreaScenes.Add(areaSceneDto);
                      }
                  }
                  // Only non-empty groups are compared or stored, which keeps the AreaScenes[0]
                  // access in Equals in range.
                  if (newAreaSceneGroup.AreaScenes.Count > 0)
                  {
                      var existingAreaSceneGroup = areaSceneGroups.FirstOrDefault(asg => asg.Equals(newAreaSceneGroup));
                      if (null == existingAreaSceneGroup)
                      {
                          areaSceneGroups.Add(newAreaSceneGroup);
                      }
                      else
                      {
                          // Merging joins the area names, so two areas "A" and "B" with matching
                          // scenes become one group named "A, B".
                          existingAreaSceneGroup.Name += ", " + newAreaSceneGroup.Name;
                      }
                  }
              }
              return areaSceneGroups;
          }

          public override bool Equals(object obj)
          {
              var other = obj as AreaSceneGroup;
              if (null == other)
              {
                  return false;
              }
              // As a quick check, the scene counts and the zone count of the first scene must
              // match before any scenes are compared by name.
              var result = AreaScenes.Count == other.AreaScenes.Count &&
                          AreaScenes[0].ZoneValueMap.Count == other.AreaScenes[0].ZoneValueMap.Count;
              if (result)
              {
                  foreach (var scene in AreaScenes)
                  {
                      result = false;
                      // A scene with no scene of the same name in the other group makes the groups
                      // unequal.
                      var otherScene = other.AreaScenes.FirstOrDefault(s => s.Name == scene.Name);
                      if (null != otherScene)
                      {
                          result = scene.Equals(otherScene);
                      }
                      if (!result)
                      {
                          break;
                      }
                  }
              }

              return result;
          }

          public override int GetHashCode()
          {
              return base.GetHashCode();
          }

          public string Name { get; private set; }

          public List<AreaSceneDTO> AreaScenes { get; private set; }
      }
  }
