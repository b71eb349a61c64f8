using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Recolours the Text on this same GameObject; it is looked up on every call, so that component
/// must stay present.
/// </summary>
public class ButtonText : MonoBehaviour
{

    Color32 enabledColor;
    public Color32 disabledColor;

    // Use this for initialization
    void Start()
    {
        enabledColor = GetComponent<Text>().color;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 设置是否可用
    /// </summary>
    /// <param name="interactable"></param>
    public void setEnabled(bool interactable)
    {
        if (interactable)
        {
            GetComponent<Text>().color = new Color32(255, 255, 255, 255);
        }
        else
        {
            // disabledColor comes from the Inspector; a Color32 that is never set is fully
            // transparent black.
            GetComponent<Text>().color = disabledColor;
        }
    }
}
