/*
 * Unity asset holding a table of baits and a default sprite, created from the Fishing/BaitInfo
 * asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BaitInfo", menuName = "Fishing/BaitInfo")]
public class BaitInfo : ScriptableObject
{
    public Bait[] baits;
    public Sprite defaultSprite;

    public string googleDriveSsid = "YOUR_SPREADSHEET_ID";

    public void Bait() { }
    /// <summary>
    /// Grows the array by one and copies the old entries over, or makes a one-element array when
    /// baits is null. The new bait always lands last.
    /// </summary>
    public void AddBait(Bait bait)
    {
        if (baits == null)
        {
            Bait[] b = new Bait[1];
            b[0] = bait;
            baits = b;
        }
        else
        {
            Bait[] b = new Bait[baits.Length + 1];
            for (int i = 0; i < baits.Length; i++)
            {
                b[i] = baits[i];
            }
            b[baits.Length] = bait;
            baits = b;
        }
        
    }
}
