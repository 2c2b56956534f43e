using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The depth gauge: shows the line's depth on its Text.
/// </summary>
public class DepthController : MonoBehaviour
{
    public static DepthController Instance;

    public Text depthText;

    float depth;

    void Awake()
    {
        Instance = this;
    }

    public float Depth
    {
        get
        {
            return depth;
        }
        set
        {
            depth = value;
            depthText.text = value.ToString("0.0") + " m";
        }
    }
}
