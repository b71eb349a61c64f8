/*
 * A selectable option button. A click sends selectOption with its index up the hierarchy, and a
 * disabled overlay is kept in step with the Button's interactable state.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class Option : ButtonEvent
{
	public Text _text;

	public GameObject _disabled;

	private int _index;

	private void Start()
	{
		setEnabled(GetComponent<Button>().interactable);
	}

	private void Update()
	{
		// Clears m_down once more than 2 seconds have passed since _time.
		if (m_down && Time.time - _time > 2f)
		{
			m_down = false;
		}
		// Polls every frame, so the overlay follows interactable changes made elsewhere.
		if (GetComponent<Button>().interactable != isEnabled)
		{
			setEnabled(GetComponent<Button>().interactable);
		}
	}

	public void MouseClick()
	{
		gameObject.SendMessageUpwards("selectOption", _index);
	}

	public void setIndex(int index)
	{
		_index = index;
	}

	public void setEnabled(bool interactable)
	{
		isEnabled = interactable;
		_disabled.gameObject.SetActive(!interactable);
	}

	public void setText(string text)
	{
		_text.text = text;
	}
}
