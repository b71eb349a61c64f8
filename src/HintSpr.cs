using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A hover hint: a title line over a description. It waits hidden in the HintLayer until the
/// element it explains is hovered.
/// </summary>
public class HintSpr : MonoBehaviour
{
    public Text _title;
    public Text _desc;

    /// <summary>
    /// HintLayer calls this once for each hint at start, so every hint begins hidden.
    /// </summary>
    public void checkYourSelf()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Both are language keys for L.getText. A null title key leaves the hint without a title.
    /// </summary>
    public void setTextName(string titleKey, string descKey)
    {
        string title = null;
        if (titleKey != null)
        {
            title = L.getText(titleKey);
        }
        setTextString(title, L.getText(descKey));
    }

    /// <summary>
    /// A null title hides the title line.
    /// </summary>
    public void setTextString(string title, string desc)
    {
        _title.gameObject.SetActive(title != null);
        _title.text = title;
        _desc.text = desc;
    }
}
