using UnityEngine;

/// <summary>
/// Bends the rod tip: while bending the tip is moved by offset from where it rests straight.
/// </summary>
public class RodBender : MonoBehaviour
{
    public Transform tip;
    public bool isBending;
    public bool isBroken;
    public Vector3 offset;

    Vector3 straightPosition;

    void Start()
    {
        straightPosition = tip.localPosition;
    }

    void Update()
    {
        if (isBending)
        {
            tip.localPosition = straightPosition + offset;
        }
    }

    /// <summary>
    /// Straightens the tip.
    /// </summary>
    public void Reset()
    {
        tip.localPosition = straightPosition;
    }

    public void Broken()
    {
        isBroken = true;
    }
}
