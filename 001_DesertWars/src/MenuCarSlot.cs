/*
 * Each menu car stand registers itself by id in a shared static array and switches its sign mesh
 * between empty and closed.
 */
using UnityEngine;

public class MenuCarSlot : MonoBehaviour
{
    public static MenuCarSlot[] slots=new MenuCarSlot[5];

    public int id;

    [System.NonSerialized]
    public Light[] lights;
    [System.NonSerialized]
    public float maxLightIntensity;

    public GameObject sign;

    [SerializeField]
    private Mesh emptySlotMesh, closedSlotMesh;
    [SerializeField]
    private MeshFilter signMesh;

    void Awake()
    {
        // id must be unique and between 0 and 4, or entries get overwritten or lost.
        slots[id] = this;
        lights= GetComponentsInChildren<Light>();
    }

    public void SetClosed()
    {
        signMesh.mesh = closedSlotMesh;
    }

    public void SetEmpty()
    {
        signMesh.mesh = emptySlotMesh;
    }
}
