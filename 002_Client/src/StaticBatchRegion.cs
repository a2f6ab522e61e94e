/*
 * Groups static mesh objects into sectors and merges each sector's meshes into static batches when
 * the scene starts. It also divides a box of scene bounds into a grid of up to 16 by 16 by 16
 * cells. GetSectorBounds turns a cell index into world-space bounds, and the editor draws every
 * cell as a wire cube while the object is selected.
 */
using System;
using UnityEngine;

public class StaticBatchRegion : MonoBehaviour
{
    /// <summary>
    /// One sector's objects are merged together, so each array becomes its own static batch group.
    /// </summary>
    [Serializable]
    public class BatchSector
    {
        [SerializeField]
        public GameObject[] staticMeshObjects;
    };

    [SerializeField]
    public BatchSector[] batchSectors;

    /// <summary>
    /// With the default size, this box spans from -10 to 10 on x and z and from -5 to 5 on y.
    /// </summary>
    [SerializeField]
    public Bounds sceneBounds = new Bounds(Vector3.zero, new Vector3(20f, 10f, 20f));

    /// <summary>
    /// Range limits only inspector editing, so the sector size getters still guard against values
    /// of zero or less.
    /// </summary>
    [SerializeField]
    [Range(1, 16)]
    public int divisionX = 1;

    [SerializeField]
    [Range(1, 16)]
    public int divisionY = 1;

    [SerializeField]
    [Range(1, 16)]
    public int divisionZ = 1;

    /// <summary>
    /// Returns -1 as a marker when the division count is not positive, and GetSectorBounds checks
    /// for that marker.
    /// </summary>
    public float SectorSizeX
    {
        get
        {
            return divisionX > 0 ? sceneBounds.size.x / divisionX : -1f;
        }
    }

    public float SectorSizeY
    {
        get
        {
            return divisionY > 0 ? sceneBounds.size.y / divisionY : -1f;
        }
    }

    public float SectorSizeZ
    {
        get
        {
            return divisionZ > 0 ? sceneBounds.size.z / divisionZ : -1f;
        }
    }

    /// <summary>
    /// Each sector is combined with this object as the static batch root, and this runs once on the
    /// first frame.
    /// </summary>
    void Start()
    {
        foreach (BatchSector batchSector in batchSectors)
        {
            StaticBatchingUtility.Combine(batchSector.staticMeshObjects, gameObject);
        }
    }

    /// <summary>
    /// For example, with a scene size of 20 on x, divisionX of 4 and x of 1, the sector size is 5
    /// and the center x is -10 + 5 + 2.5 = -2.5. Indices are not range-checked, so an index outside
    /// the grid yields a box outside the scene bounds.
    /// </summary>
    public Bounds GetSectorBounds(int x, int y, int z)
    {
        Bounds sectorBounds = new Bounds();

        float sectorSizeX = SectorSizeX;
        float sectorSizeY = SectorSizeY;
        float sectorSizeZ = SectorSizeZ;

        // If any axis has no valid division, a zero-size Bounds at the origin is returned.
        if(sectorSizeX < 0f || sectorSizeY < 0f || sectorSizeZ < 0f )
        {
            return sectorBounds;
        }

        //Calculate sector position
        float posX = sceneBounds.min.x + (sectorSizeX * x) + sectorSizeX / 2f;
        float posY = sceneBounds.min.y + (sectorSizeY * y) + sectorSizeY / 2f;
        float posZ = sceneBounds.min.z + (sectorSizeZ * z) + sectorSizeZ / 2f;

        //Setup sector bounds
        sectorBounds.center = new Vector3(posX, posY, posZ);
        sectorBounds.extents = new Vector3(sectorSizeX / 2, sectorSizeY / 2, sectorSizeZ / 2);
        return sectorBounds;
    }

    /// <summary>
    /// Iterates every cell of the grid so the layout can be seen in the Scene view.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        for (int z = 0; z < divisionZ; z++)
        {
            for (int y = 0; y < divisionY; y++)
            {
                for (int x = 0; x < divisionX; x++)
                {
                    Bounds sectorBounds = GetSectorBounds(x, y, z);
                    Gizmos.DrawWireCube(sectorBounds.center, sectorBounds.size);
                }
            }
        }
    }
}
