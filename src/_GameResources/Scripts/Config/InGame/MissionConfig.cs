/*
 * Holds the scene's mission layout: boss and transporter paths, soldier pick-up points, barrel
 * throw positions and the laser boss control. It answers lookups by id from the mission manager.
 * Awake gives each option point a unique id so id lookups can tell options apart from path points,
 * and GetListPointPickUps turns path records into the scene's own point objects, each set up from
 * its record.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionConfig : MonoBehaviour
{
    public BossLaserControl bossLaserControl;
    public List<Transform> listPosThrowBarrel;

    [Tooltip("List Boss Path")]
    public List<PathMovement> listPath;

    [Tooltip("List Transporter Path")]
    public List<PathMovement> listPathTransporter;

    [Tooltip("List Point Soldier path move")]
    public List<PointPickup> listPointPickUpsPath = new List<PointPickup>();

    public List<PointPickup> listPointPickUpsFreeFight = new List<PointPickup>();
    public List<PointPickup> listPointPickUpsForMachine = new List<PointPickup>();

    private List<int> listPointID = new List<int>();
    private Transform transListPointPath;
    private List<Cover> listCover;


    /// <summary>
    /// Option points get ids counting up from 50, skipping any id already taken: with path ids 0, 1
    /// and 50, the options get 51, 52 and so on.
    /// </summary>
    private void Awake()
    {
        foreach (var point in listPointPickUpsPath)
        {
            listPointID.Add(point.id);
        }

        int newID = 50;
        foreach (var point in listPointPickUpsPath)
        {
            if (point.listPointOption.Count > 0)
            {
                foreach (var pointOption in point.listPointOption)
                {
                    while (listPointID.Contains(newID))
                    {
                        newID++;
                    }
                    pointOption.id = newID;
                    listPointID.Add(newID);
                }
            }
        }
    }

    /// <summary>
    /// Adds a new path point under a child named ListPointPath and creates that child on first use.
    /// The id is the count before adding, so with 3 points the new one gets id 3 and the name
    /// [Point_4].
    /// </summary>
    public void AddPointPickupPath()
    {
        if (transListPointPath == null)
        {
            transListPointPath = transform.Find("ListPointPath");
            if (transListPointPath == null)
            {
                GameObject objTemp = new GameObject();
                objTemp.name = "ListPointPath";
                objTemp.transform.SetParent(transform);
                objTemp.transform.localPosition = Vector3.zero;
                objTemp.transform.localRotation = Quaternion.identity;
                transListPointPath = objTemp.transform;
            }
        }
        GameObject obj = new GameObject();
        obj.name = "[Point_" + (listPointPickUpsPath.Count + 1) + "]";
        PointPickup point = obj.AddComponent<PointPickup>();
        point.id = listPointPickUpsPath.Count;
        obj.transform.SetParent(transListPointPath);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = Quaternion.identity;
        listPointPickUpsPath.Add(point);
    }

    /// <summary>
    /// Returns the matching path points in record order, each set up from its record; every caller
    /// shares the same point objects.
    /// </summary>
    public List<PointPickup> GetListPointPickUps(List<ConfigPathRecord> listConfigPath)
    {
        List<PointPickup> listPointPickups = new List<PointPickup>();
        foreach (var configPath in listConfigPath)
        {
            PointPickup point = listPointPickUpsPath.Find(p => p.id == configPath.point_id);
            point.Setup(configPath);
            listPointPickups.Add(point);
        }
        return listPointPickups;
    }

    /// <summary>
    /// Built on the first call and cached, so covers added to points later are not picked up.
    /// </summary>
    public List<Cover> GetListCover()
    {
        if(listCover == null)
        {
            listCover = new List<Cover>();
            foreach (var pointPickUp in listPointPickUpsPath)
            {
                if(pointPickUp.cover != null)
                {
                    listCover.Add(pointPickUp.cover);
                }
            }
        }

        return listCover;
    }

    public PathMovement GetPathTransporter(int id)
    {
        return listPathTransporter.Find(path => path.id == id);
    }

    public PointPickup GetPointPickUpPath(int id)
    {
        return listPointPickUpsPath.Find(p => p.id == id);
    }

    public PathMovement GetListPathBoss(int id)
    {
        return listPath.Find(path => path.id == id);
    }

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor.
    /// </summary>
    private void Reset()
    {
        name = "MissionConfig";
    }
}
