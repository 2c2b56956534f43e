using UnityEngine;

/// <summary>
/// Sits on the rod and hands its parts to FishingModeController: the bender, the draggable and the reel.
/// </summary>
public class RodInitiator : MonoBehaviour
{
    public RodBender rodBender;
    public AnchoredDraggableObject ado;
    public Transform wheel;
}
