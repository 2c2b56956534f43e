using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One fisher of a session, the player or a bot: where they stand, what they caught and earned.
/// </summary>
public class Player
{
    public Vector3 position;
    public string name;
    public List<Fish> fishes = new List<Fish>();

    /// <summary>
    /// The player, named as stored in PlayerPrefs.
    /// </summary>
    public Player(Vector3 position) : this(position, PlayerPrefs.GetString("name")) { }

    public Player(Vector3 position, string name)
    {
        this.position = position;
        this.name = name;
    }

    public int GoldEarned { get; private set; }
    public int SilverEarned { get; private set; }

    public void AddFish(Fish fish)
    {
        fishes.Add(fish);
        SilverEarned += SilverLoot(fish);
        GoldEarned += GoldLoot(fish);
    }

    public int TotalGrams()
    {
        return fishes.Sum(Grams);
    }

    public static int Grams(Fish fish)
    {
        return (int)(fish.maxMass * 1000f);
    }

    /// <summary>
    /// The loot rule: a silver coin for every ten grams, a gold one for every whole kilogram.
    /// </summary>
    public static int SilverLoot(Fish fish)
    {
        return Grams(fish) / 10;
    }

    public static int GoldLoot(Fish fish)
    {
        return Grams(fish) / 1000;
    }
}
