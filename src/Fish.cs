/*
 * Serializable fish record with a type used to match baits, a maximum mass and a habitable depth
 * that is private but reachable through a property. Copies go through the copy constructor, which
 * Clone also uses, so all fields carry over.
 */
using System;
using UnityEngine;

[Serializable]
public class Fish : ICloneable
{
    public enum FishType
    {
        Predator, Herbivore, Omnivorous
    }

    public GameObject prefab;
    public string name;
    public string engName;
    public float maxMass;
    public FishType fishType;
    private float habitableDepth;

    public Fish() { }

    public Fish(GameObject prefab, string name, string engName, float maxMass, FishType fishType, float habitableDepth)
    {
        this.prefab = prefab;
        this.name = name;
        this.engName = engName;
        this.maxMass = maxMass;
        this.fishType = fishType;
        this.habitableDepth = habitableDepth;
    }

    /// <summary>
    /// Reads the depth through HabitableDepth, so the copy keeps the source's current depth,
    /// including a regenerated one.
    /// </summary>
    public Fish(Fish f) : this(f.prefab, f.name, f.engName, f.maxMass, f.fishType, f.HabitableDepth) { }

    public float HabitableDepth
    {
        get { return habitableDepth; }
        set { habitableDepth = value; }
    }

    public void GenerateNewHabitableDepth()
    {
        // Draws a new depth between 0.1 and 20; Unity's float Range can return either end.
        habitableDepth = UnityEngine.Random.Range(0.1f, 20f);
    }

    public System.Object Clone()
    {
        return new Fish(this);
    }
}
