using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A dialog made from its prefab in Resources: a text and a positive and a negative button.
/// </summary>
public class MessageDialog : MonoBehaviour
{
    public Text textLabel;
    public Button positiveButton;
    public Button negativeButton;

    public static MessageDialog Instantiate(string path)
    {
        return ((GameObject)Instantiate(Resources.Load(path))).GetComponent<MessageDialog>();
    }

    public void SetText(string text)
    {
        textLabel.text = text;
    }

    public void SetVisibility(bool visible)
    {
        gameObject.SetActive(visible);
    }

    public void OnPositiveClick(UnityAction action)
    {
        positiveButton.onClick.AddListener(action);
    }

    public void OnNegativeClick(UnityAction action)
    {
        negativeButton.onClick.AddListener(action);
    }
}
