/*
 * Pairs a fish name with a catch chance for one bait.
 */
using System;

[Serializable]
public class FishProbability {
    public string fishName;
    public float chance;

    /// <summary>
    /// Starts at -1, which no array index can equal.
    /// </summary>
    public int fishId = -1;

    public FishProbability() { }

    public FishProbability(string fishName, float chance)
    {
        this.fishName = fishName;
        this.chance = chance;
    }
}
