/*
 * Keeps a UI Text's content and sizing in step with what L.isChinese() reports. Start records the
 * inspector font size as the Chinese size and saves the best-fit flag; setText then runs every
 * frame, fetching textName's text once and, on a language change, switching font size and best
 * fit.
 */
using UnityEngine;
using UnityEngine.UI;
public class TextLanguage : MonoBehaviour
{
    public string textName;
    private string _text = null;
    private bool _isChn = true;
    public int _engsize;
    private int _chnsize;
    private bool _isBestFit;
    void Start()
    {
        _chnsize = GetComponent<Text>().fontSize;
        // An _engsize of 0 means no separate size was set, so English uses the Chinese size.
        if (_engsize == 0)
        {
            _engsize = _chnsize;
        }
        _isBestFit = GetComponent<Text>().resizeTextForBestFit;
        GetComponent<Text>().resizeTextForBestFit = false;
        setText();
    }
    void Update()
    {
        setText();
    }
    void setText()
    {
        if (textName != null && textName != "" && _text == null)
        {
            _text = L.getText(textName, null, null);
            if (_text != null)
            {
                GetComponent<Text>().text = _text;
            }
        }
        if (L.isChinese() != _isChn)
        {
            _isChn = L.isChinese();
            if (_isChn)
            {
                GetComponent<Text>().fontSize = _chnsize;
                GetComponent<Text>().resizeTextForBestFit = false;
            }
            else
            {
                GetComponent<Text>().fontSize = _engsize;
                GetComponent<Text>().resizeTextForBestFit = _isBestFit;
            }
        }
    }
    public void resetText()
    {
        _text = null;
    }
}
