/*
 * Countdown in seconds, decremented by FishingModeController.FishChecker; TurnOff then stops the
 * Animator on the first child.
 */
using UnityEngine;

public class FishLifeTime : MonoBehaviour
{
    public float lifeTime = 30f;

    public void TurnOff()
    {
        transform.GetChild(0).GetComponent<Animator>().enabled =  false;
    }
}
