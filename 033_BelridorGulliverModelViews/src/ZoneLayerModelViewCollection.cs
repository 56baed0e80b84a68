/*
 * Groups zone model views into one layer model view for each zone layer type, and keeps that
 * grouping in step as zones are added, removed or moved between layers. The layers are held in a
 * ThreadSafeObservableCollection so that bound views get their notices on the right thread. A zone
 * whose layer is None is never placed in any layer. RemoveZone and
 * ChangeZoneLayerAssignmentForZone drop any layer they leave empty.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.ModelViews;

public class ZoneLayerModelViewCollection : IEnumerable<ZoneLayerModelView>
{
    /// <summary>
    /// Holds at most one layer per ZoneLayerType. The grouping constructor creates one layer per
    /// group, and AddZone reuses an existing layer before it creates a new one.
    /// </summary>
    private ThreadSafeObservableCollection<ZoneLayerModelView> zoneLayers;
    public int Count
    {
        get
        {
            return this.zoneLayers.Count;
        }
    }

    public ZoneLayerModelViewCollection(ZoneModelViewCollection zoneModelViewCollection)
    {
        this.zoneLayers = new ThreadSafeObservableCollection<ZoneLayerModelView>();
        if (zoneModelViewCollection != null)
        {
            // Each distinct ZoneLayer value becomes one layer holding that group's zones, and
            // AddZoneLayer drops the None group. Example: zones on layers A, A and None give a
            // single layer A holding two zones.
            zoneModelViewCollection.GroupBy(z => z.Zone.ZoneLayer).ForEach(groupedZones =>
            {
                ObservableList<ZoneModelView> zoneCollection = new ObservableList<ZoneModelView>(groupedZones);
                this.AddZoneLayer(groupedZones.Key, zoneCollection);
            });
        }
    }

    public ZoneLayerModelViewCollection()
    {
        this.zoneLayers = new ThreadSafeObservableCollection<ZoneLayerModelView>();
    }

    public IEnumerator<ZoneLayerModelView> GetEnumerator()
    {
        foreach(ZoneLayerModelView zlmv in this.zoneLayers)
        {
            yield return zlmv;
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    private ZoneLayerModelView AddZoneLayer(ZoneLayerType layerType, ObservableCollection<ZoneModelView> childZones)
    {
        // Returns null for None; every caller here has already filtered out None.
        if (layerType == ZoneLayerType.None)
        {
            return null;
        }
        ZoneLayerModelView newZoneLayer = new ZoneLayerModelView(layerType, childZones);
        this.zoneLayers.Add(newZoneLayer);
        return newZoneLayer;
    }

    private void RemoveZoneLayer(ZoneLayerModelView toRemove)
    {
        this.zoneLayers.Remove(toRemove);
    }

    public void AddZone(ZoneModelView zone)
    {
        if (zone.Zone.ZoneLayer == ZoneLayerType.None)
        {
            return;
        }
        ZoneLayerModelView zoneLayerModelView = this.zoneLayers.FirstOrDefault(z => z.ZoneLayerType == zone.Zone.ZoneLayer);
        if (zoneLayerModelView == null)
        {
            zoneLayerModelView = AddZoneLayer(zone.Zone.ZoneLayer, new ObservableCollection<ZoneModelView>());
        }
        // Duplicates are detected by zone Id rather than by reference, so a second model view for
        // an already listed zone is not added.
        if (!zoneLayerModelView.ZoneCollection.Any(existingZone => existingZone.Zone.Id == zone.Zone.Id))
        {
            zoneLayerModelView.ZoneCollection.Add(zone);
        }
    }

    public void RemoveZone(ZoneModelView zone)
    {
        if (zone.Zone.ZoneLayer == ZoneLayerType.None)
        {
            return;
        }
        ZoneLayerModelView zoneLayerModelView = this.zoneLayers.FirstOrDefault(z => z.ZoneLayerType == zone.Zone.ZoneLayer);
        if (zoneLayerModelView == null)
        {
            return;
        }
        // Unlike the Id check in AddZone, this removes through the collection's own equality on
        // the model view.
        zoneLayerModelView.ZoneCollection.Remove(zone);
        // An emptied layer is dropped, so removal never leaves an empty layer behind.
        if (!zoneLayerModelView.ZoneCollection.Any())
        {
            RemoveZoneLayer(zoneLayerModelView);
        }
    }

    /// <summary>
    /// Locates the zone by the layer that currently holds it, not by its ZoneLayer value, because
    /// that value may already name the new layer. The zone is removed there, and the old layer is
    /// dropped if it is now empty. The zone is then re-added under its current ZoneLayer. A zone
    /// not found in any layer is simply added.
    /// </summary>
    public void ChangeZoneLayerAssignmentForZone(ZoneModelView zone)
    {
        ZoneLayerModelView zoneLayerModelView = this.zoneLayers.FirstOrDefault(zl => zl.ZoneCollection.Contains(zone));
        if (zoneLayerModelView != null)
        {
            zoneLayerModelView.ZoneCollection.Remove(zone);
            if (zoneLayerModelView.ZoneCollection.Count == 0)
            {
                RemoveZoneLayer(zoneLayerModelView);
            }
            // A zone moved to None stays out of every layer.
            if (zone.Zone.ZoneLayer == ZoneLayerType.None)
            {
                return;
            }
        }
        AddZone(zone);
    }

    public void ResetAllZoneLayerDescendantValues()
    {
        foreach (ZoneLayerModelView zoneLayerMV in zoneLayers)
        {
            zoneLayerMV.ResetAllDescendantValues();
        }
    }

    public void UpdateChromaPropertiesForAllZoneLayers()
    {
        foreach (ZoneLayerModelView zoneLayerMV in zoneLayers)
        {
            zoneLayerMV.UpdateAllChromaProperties();
        }
    }

    public ZoneLayerModelView GetZoneLayerModelView(ZoneLayerType zoneLayerType)
    {
        if (zoneLayerType == ZoneLayerType.None)
        {
            return null;
        }
        return this.zoneLayers.FirstOrDefault(zlmv => zlmv.ZoneLayerType == zoneLayerType);
    }

    /// <summary>
    /// None is not special-cased here. No layer of type None is ever created, so the result for
    /// None is false.
    /// </summary>
    public bool CheckForZoneInZoneLayer(ZoneLayerType layerType, ZoneModelView zone)
    {
        ZoneLayerModelView zoneLayerModelView = this.zoneLayers.FirstOrDefault(z => z.ZoneLayerType == layerType);
        if (zoneLayerModelView == null)
        {
            return false;
        }
        return zoneLayerModelView.ZoneCollection.Contains(zone);
    }

    /// <summary>
    /// Searches every layer, so the result does not depend on the zone's current ZoneLayer value.
    /// </summary>
    public bool ContainsZone(ZoneModelView zone)
    {
        ZoneLayerModelView zoneLayerModelView = this.zoneLayers.FirstOrDefault(zl => zl.ZoneCollection.Contains(zone));

        return zoneLayerModelView != null;
    }
}
