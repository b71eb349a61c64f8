using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A label drawn with an outline: the Text on this object gives the fill, its Shadow the stroke.
/// </summary>
public class StorkeLabel : MonoBehaviour
{
    public string text
    {
        set
        {
            GetComponent<Text>().text = value;
        }
    }

    public void setFontFillColor(Color32 color)
    {
        GetComponent<Text>().color = color;
    }

    public void setStrokeColor(Color32 color)
    {
        GetComponent<Shadow>().effectColor = color;
    }
}
