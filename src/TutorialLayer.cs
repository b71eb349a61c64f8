using UnityEngine;

/// <summary>
/// The tutorial: showLayer pages through the whole of it; showPartTutorial shows one of the short
/// battle parts. A tap (next) turns the page and the last one closes the layer.
/// </summary>
public class TutorialLayer : MonoBehaviour
{
    public GameObject[] _pages;
    public GameObject[] _parts;

    private GameObject[] _showing;
    private int _index;

    public void showLayer()
    {
        showPages(_pages, 0);
    }

    /// <summary>
    /// part is the number of parts already seen (option passtutorial), 0 to 2.
    /// </summary>
    public void showPartTutorial(int part)
    {
        showPages(new GameObject[] { _parts[part] }, 0);
    }

    public void next()
    {
        if (_index + 1 < _showing.Length)
        {
            showPages(_showing, _index + 1);
        }
        else
        {
            closeLayer();
        }
    }

    /// <summary>
    /// In battle the game was paused for the tutorial, so closing it gives the turn back.
    /// </summary>
    public void closeLayer()
    {
        gameObject.SetActive(false);
        GameLayer game = GetComponentInParent<GameLayer>();
        if (game != null)
        {
            game.setPrepare();
        }
    }

    private void showPages(GameObject[] pages, int index)
    {
        for (int i = 0; i < _pages.Length; i++)
        {
            _pages[i].SetActive(false);
        }
        for (int i = 0; i < _parts.Length; i++)
        {
            _parts[i].SetActive(false);
        }
        _showing = pages;
        _index = index;
        pages[index].SetActive(true);
        gameObject.SetActive(true);
    }
}
