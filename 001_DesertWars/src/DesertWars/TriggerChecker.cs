using UnityEngine;

namespace DesertWars
{
/// <summary>
/// Marks contact with any solid collider, and separately with a car other than the parent, for the
/// current physics step.
/// </summary>
public class TriggerChecker : MonoBehaviour
{
    public bool IsTriggered;
    public bool IsOtherCar;
    public float TrigerrTime;
    public BoxCollider parent;
    private int carLayer;

    void Awake()
    {
        carLayer = LayerMask.NameToLayer("Car");
    }

    void OnTriggerStay(Collider other)
    {
        // Other triggers are ignored, so only solid contacts count.
        if (other.isTrigger)
        {
            return;
        }

        IsTriggered = true;
        // We don't want to allow flight stabilizers to work while colliding with other cars

        if (other.gameObject.layer == carLayer && other != parent)
        {
            IsOtherCar = true;
        }
    }

    // Untrigger has delay about one frame.
    // That is why we need to uncheck flai of the jump this way:
    private void FixedUpdate()
    {
        IsTriggered = false;
        IsOtherCar = false;
    }


    private void Update()
    {
         // TrigerrTime counts how long contact has lasted without a break, and resets to zero on
         // the first frame without contact.
         if (IsTriggered)
        {
            TrigerrTime += Time.deltaTime;
        } else
        {
            TrigerrTime = 0f;
        }
       
    }
}
}
