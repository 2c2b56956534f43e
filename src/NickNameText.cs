/*
 * Displays a nickname in the attached Text, restoring the saved "name" PlayerPrefs value on Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NickNameText : MonoBehaviour
{
    Text text ; 
    private void Start()
    {
        text = GetComponent<Text>();
        if (PlayerPrefs.HasKey("name")) text.text = PlayerPrefs.GetString("name");
    }

    /// <summary>
    /// Start must have run first, because that is where text is assigned.
    /// </summary>
    internal void SetText(string name)
    {
        text.text = name;
    }
}
