using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits beside a Text and fills it with a line of the interface table.
/// </summary>
public class LocalizedText : MonoBehaviour
{
    private InterfaceLocalization interfaceLocalization;

    public void ChangeLine(int line)
    {
        if (interfaceLocalization == null)
            interfaceLocalization = FindObjectOfType<InterfaceLocalization>();
        GetComponent<Text>().text = interfaceLocalization.GetWords(line);
    }
}
