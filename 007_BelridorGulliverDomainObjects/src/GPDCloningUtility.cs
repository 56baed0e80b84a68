/*
 * Decides whether a shared scene being pasted must be cloned, and then finds or creates the
 * matching shared scene in the area that should own it. NeedToClonePreset is the gate.
 * CreateSharedScene climbs from the paste target to its area. If the scene's name carries a
 * one-letter room prefix, it may switch to a sibling leaf area whose name ends with that letter in
 * braces. There it reuses a preset with the same name or adds a new one.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Microsoft.Extensions.Logging;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using Belridor.Gulliver.TelsaTra;




namespace Belridor.Gulliver.DomainObjects
{
  [BelridorLoggingAttribute]
  internal static partial class GPDCloningUtility
  {
      private class LogT { }
    static ILogger<LogT> Log => BelridorLogging<LogT>.Log;

    internal static bool NeedToClonePreset(Preset sharedScene, IClipboardContext clipboardContext)
    {
      // Cloning is needed only for a shared preset that sits directly under an area, and only when
      // the paste is not an area, area-and-devices or floor paste.
      if (sharedScene != null &&
          sharedScene.IsShared &&
          sharedScene.BelridorParent.ObjectType == ObjectType.Area &&
          !clipboardContext.Options.ContainsKey(PasteTypes.Area) &&
          !clipboardContext.Options.ContainsKey(PasteTypes.AreaAndDevices) &&
          !clipboardContext.Options.ContainsKey(PasteTypes.Floor))
      {
        // Only the first domain of the project is consulted. A null GCU count and a count of zero
        // both lead to no cloning.
        uint? gcuCount = Project.Fetch().GetDomains().First().GCUCount;

        if (gcuCount != null && gcuCount > 0)
        {
          return true;
        }
      }
      return false;
    }

    internal static Preset CreateSharedScene(DomainObjectBase target, Preset sharedScene)
    {
      Area shareAreaToSaveScene = GetSiblingAreaWithSameSuffix(GetAncestorArea(target), sharedScene);
      // Names are compared ignoring case, so "Dinner" in the target area matches a source scene
      // named "DINNER".
      Preset newSharedScene = shareAreaToSaveScene.ObservablePresets.FirstOrDefault(sharedPreset => (String.Compare(sharedPreset.Name, sharedScene.Name, true) == 0));
      if (newSharedScene == null)
      {
        // When no preset with that name exists, the new preset takes the source name and has the
        // source's properties copied onto it.
        newSharedScene = shareAreaToSaveScene.AddNewPreset(sharedScene.Name);
        sharedScene.CopyProperties(newSharedScene);
      }
      else if (newSharedScene.IsGPDPreset != sharedScene.IsGPDPreset)
      {
        // A preset with the same name but a different IsGPDPreset flag is not reused. Instead an
        // unnamed preset is added with only the flag set, and no properties are copied. A preset
        // with the same name and the same flag is returned as it is.
        newSharedScene = shareAreaToSaveScene.AddNewPreset();
        newSharedScene.IsGPDPreset = sharedScene.IsGPDPreset;
        Log.LogInformation("Same name shared scene found but with different IsGPDPreset property, Creating new shared scene\r\n" +
          "Shared Scene Name:{Name}\r\n" +
          "ID: {Id}\r\n", sharedScene.Name, sharedScene.Id);
      }
      return newSharedScene;
    }





    private static Area GetAncestorArea(DomainObjectBase target)
    {
      // The area of an enclosing ProgrammingModel takes precedence. Otherwise the nearest area
      // ancestor of the target is used, which may be null.
      if (GetAncestorProgrammingModel(target) != null)
      {
        return GetAncestorProgrammingModel(target).GetAncestorArea();
      }
      return target.GetAncestorObject(ObjectType.Area) as Area;
    }

    internal static bool CanCreateSharedScene(DomainObjectBase target)
    {
      Area area = GetAncestorArea(target);
      // Shared scenes are allowed only when an area is found and that area's parent is neither the
      // project nor a processor.
      return (area == null) ? false : !(area.BelridorParent.ObjectType == ObjectType.Project
                                        || ObjectType.Processor == area.BelridorParent.ObjectType);
    }

    private static ProgrammingModel GetAncestorProgrammingModel(DomainObjectBase target)
    {
      DomainObjectBase domainObject = target;

      // Climbs parents until it meets a ProgrammingModel or an object whose type is the enum's
      // default value. In the second case the cast yields null.
      while (domainObject.ObjectType != default(ObjectType) &&
              !(domainObject is ProgrammingModel))
      {
        domainObject = domainObject.BelridorParent;
      }

      return domainObject as ProgrammingModel;
    }

    private static Area GetSiblingAreaWithSameSuffix(Area targetArea, Preset sharedScene)
    {
      Area result = targetArea;
      string prefix = GetPrefix(sharedScene);
      if (!string.IsNullOrEmpty(prefix))
      {
        IList<Area> siblingAreas = ((Area)targetArea.BelridorParent).GetAreas().ToList();
        // For example, the scene "B-Sce:Dinner" gives the prefix "B". The format string turns that
        // into "{B}", and a leaf sibling named "Kitchen {b}" matches because both sides are
        // upper-cased. When no sibling matches, the target area is kept.
        Area targetSiblingArea = siblingAreas.FirstOrDefault(siblingArea => siblingArea.IsLeaf && siblingArea.Name.ToUpper().EndsWith(string.Format("{{{0}}}", prefix.ToUpper())));
        if (targetSiblingArea != null)
        {
          result = targetSiblingArea;
        }
      }
      return result;
    }

    internal static string GetPrefix(Preset preset)
    {
      // Accepts one letter, a hyphen, "sce" in any case, a colon and at least one more character.
      // A name that does not match yields an empty string, which makes
      // GetSiblingAreaWithSameSuffix keep the target area.
      Regex regEx = new Regex("^(?<RoomName>[a-zA-Z])-[Ss][Cc][Ee][:].+$");
      return regEx.Match(preset.Name).Groups["RoomName"].Value;
    }
  }
}
