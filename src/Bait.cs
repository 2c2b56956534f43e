/*
 * Serializable description of a bait: its prefab, sprite, name, price, the fish type it attracts
 * and a growable list of fish names paired with catch chances.
 */
using System;
using UnityEngine;

[Serializable]
public class Bait
{
    public GameObject prefab;
    public Sprite sprite;
    public string name;
    public Fish.FishType fishType;
    public FishProbability[] fishProbability;
    public int price;

    public Bait() { }

    public Bait(string name, Fish.FishType fishType, int price)
    {
        this.name = name;
        this.fishType = fishType;
        this.price = price;
    }

    /// <summary>
    /// Appends by copying every entry into an array one longer, or starts a one-element array when
    /// none exists. Names are not checked, so adding the same fish twice gives two entries.
    /// </summary>
    public void AddFishProb(string fishName, float chance)
    {
        if (fishProbability != null)
        {
            FishProbability[] arr = new FishProbability[fishProbability.Length + 1];
            for (int i = 0; i < fishProbability.Length; i++)
            {
                arr[i] = fishProbability[i];
            }
            arr[fishProbability.Length] = new FishProbability(fishName, chance);
            fishProbability = arr;
        }
        else
        {
            FishProbability[] arr = new FishProbability[1];
            arr[0] = new FishProbability(fishName, chance);
            fishProbability = arr;
        }
    }
}
