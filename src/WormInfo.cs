/*
 * Asset listing the worms that Inventory.LoadWorms copies into the player's inventory.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "WormInfo", menuName = "Fishing/WormInfo")]
public class WormInfo : ScriptableObject
{
    public Worm[] worms;

    public string googleDriveSsid = string.Empty;
}
