/*
 * Kicks a clicked fish with a random impulse of 1 to 3 upward, plus an equal spin about its own up
 * axis.
 */
using UnityEngine;

public class FishBounce : MonoBehaviour
{
    Rigidbody rb;

    public void OnMouseUp()
    {
        float bounceForce = Random.Range(1f, 3f);

        if (rb == null)
        {
            // Fetched on first use, since FishingModeController adds the Rigidbody only when the
            // fish is released.
            rb = GetComponent<Rigidbody>();
        }

        rb.AddForce(Vector3.up * bounceForce, ForceMode.Impulse);
        rb.AddTorque(transform.up * bounceForce, ForceMode.Impulse);
    }

}
