/*
 * Rod catalog asset. Each Rod carries its prefab, name, price and sprite, plus maxMass, which
 * FishingModeController multiplies by six to get the heaviest fish the rod lands.
 */
using UnityEngine;

[System.Serializable]
public class Rod
{
    public GameObject prefab;
    public string name;
    public float maxMass;
    public int price;
    public Sprite sprite;
}

[CreateAssetMenu(fileName = "RodsInfo", menuName = "Fishing/RodsInfo")]
public class RodsInfo : ScriptableObject
{
    public Rod[] rods;
    public Sprite defaultSprite;

    public string googleDriveSsid = "YOUR_GOOGLE_SHEET_ID";
}
