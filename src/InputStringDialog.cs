/*
 * A MessageDialog whose text is written and read through its input field.
 */
using UnityEngine.UI;

public class InputStringDialog : MessageDialog
{
    public InputField inputField;

    public void SetInputText(string text)
    {
        inputField.text = text;
    }

    public string GetInputText()
    {
        return inputField.text;
    }
}
