using UnityEngine;

/// <summary>
/// Moves the main camera between the point it picks the tackle from and the point it fishes from.
/// </summary>
public class CameraFPosController : MonoBehaviour
{
    public Transform pickingPoint;
    public Transform fishingPoint;

    public void ToPickingR()
    {
        MoveTo(pickingPoint);
    }

    public void ToFishingR()
    {
        MoveTo(fishingPoint);
    }

    void MoveTo(Transform point)
    {
        transform.position = point.position;
        transform.rotation = point.rotation;
    }
}
