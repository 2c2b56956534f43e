/*
 * Serializable bait record holding a name, a price, the fish type and fish name it targets, and a
 * catch chance.
 */
using UnityEngine;

[System.Serializable]
public class TemporaryBait
{
    public string name;
    public Fish.FishType fishType;
    public string fishName;
    public float chance;
    public int price;
}
