using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The player's friends, kept as FriendList.json in persistentDataPath.
/// </summary>
[System.Serializable]
public class FriendList
{
    public List<string> friends = new List<string>();

    /// <summary>
    /// A missing or unreadable file gives an empty list.
    /// </summary>
    public static FriendList Load()
    {
        try
        {
            return JsonUtility.FromJson<FriendList>(File.ReadAllText(Application.persistentDataPath + "/FriendList.json"));
        }
        catch (System.Exception)
        {
            return new FriendList();
        }
    }

    public void Save()
    {
        File.WriteAllText(Application.persistentDataPath + "/FriendList.json", JsonUtility.ToJson(this));
    }
}
