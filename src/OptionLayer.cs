/*
 * Settings panel that fills its sliders, toggle and optional language dropdown from the stored
 * options in Start. Each control change goes straight to Tool, so it takes effect at once, but the
 * values are written back to storage only in closeLayer. Language changes and give-up requests go
 * up the hierarchy as messages, not as direct calls.
 */
using LitJson;
using UnityEngine;

public class OptionLayer : MonoBehaviour
{
    public UnityEngine.UI.Slider _bgmVolume;
    public UnityEngine.UI.Slider _seVolume;
    public UnityEngine.UI.Toggle _isFullScreen;
    public UnityEngine.UI.Dropdown _language;
    public bool _canEsc = false;
    public UnityEngine.UI.Button _closeButton;

    // Use this for initialization
    private void Start()
    {
        var option = DB.getOption();
        _bgmVolume.value = option["bgm"].ToFloat();
        _seVolume.value = option["se"].ToFloat();
        _isFullScreen.isOn = option.isTrue("fullscreen");
        // The dropdown is optional; without it, the stored language is neither read nor written.
        if (_language)
        {
            _language.value = option["language"].ToInt();
        }
    }

    // Update is called once per frame
    private void Update()
    {
        // Escape acts as the close button only after setCanEsc(true) and only when a button is
        // assigned, so it runs the same handlers as a click, saving included.
        if (_canEsc && _closeButton && Input.GetKeyDown(KeyCode.Escape))
        {
            _closeButton.onClick.Invoke();
        }
    }

    public void bgmChange(float value)
    {
        Tool.changeBGMVolume(value);
    }

    public void seChange(float value)
    {
        Tool.changeSEVolume(value);
    }

    public void screenChange(bool value)
    {
        Tool.setFullScreen(value);
    }

    public void languageChange(int value)
    {
        // Calls resetLanguage, with the new dropdown index, on this object and every ancestor.
        SendMessageUpwards("resetLanguage", value);
    }

    public void toKeyboard()
    {
    }

    public void closeLayer()
    {
        var option = DB.getOption();
        option["bgm"] = _bgmVolume.value;
        option["se"] = _seVolume.value;
        option["fullscreen"] = _isFullScreen.isOn;
        if (_language)
        {
            option["language"] = _language.value;
        }

        // Only this path saves; giveup hides the panel without writing the current control values.
        DB.saveOption(option);
        gameObject.SetActive(false);
    }

    public void playSe()
    {
        Tool.playSE("step/1");
    }

    public void playButton()
    {
        Tool.playSE("se_button");
    }

    public void exitGame()
    {
        Application.Quit();
    }

    public void toHome()
    {
        Scenes.load("HomeScene");
    }

    public void giveup()
    {
        gameObject.SetActive(false);
        SendMessageUpwards("giveUpGame");
    }

    public void setCanEsc(bool canEsc)
    {
        _canEsc = canEsc;
    }
}
