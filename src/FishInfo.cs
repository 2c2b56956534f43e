/*
 * Unity asset listing the fish, whose array positions serve as fish ids.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FishInfo", menuName = "Fishing/FishInfo")]
public class FishInfo : ScriptableObject
{
    public Fish[] fishes;
    public string googleDriveSsid = "YOUR_SPREADSHEET_ID";
}
