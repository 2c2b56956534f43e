/*
 * Serializable worm entry with a name, type, price and count. Clone copies those four fields into
 * a new Worm, leaving prefab null.
 */
using UnityEngine;

[System.Serializable]
public class Worm : System.ICloneable
{
    public GameObject prefab;
    public string name;
    public int type;
    public int price;
    public int count;

    public Worm() { }
    public Worm(string name, int type, int price, int count)
    {
        this.name = name;
        this.type = type;
        this.price = price;
        this.count = count;
    }
    public object Clone()
    {
        return new Worm(name, type, price, count);
    }
}
