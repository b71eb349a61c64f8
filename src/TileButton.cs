/*
 * Swaps a tile button between on and off sprites, and shows a shine node, whenever its Button's
 * interactable state changes. It also gives a pressed look by lowering the button 5 units on
 * mouse-down and restoring it on mouse-up or exit. Start records the resting y; the restore
 * methods return to that y rather than undoing the 5-unit step.
 */
using UnityEngine;
using UnityEngine.UI;

public class TileButton : MonoBehaviour
{
	public Sprite _onSprite;

	public Sprite _offSprite;

	private bool _isEnabled;

	private float _y;

	public GameObject _shineNode;

	private void Start()
	{
		_y = base.transform.localPosition.y;
	}

	private void Update()
	{
		// Polled each frame because nothing here is notified when interactable changes; work
		// happens only on a transition.
		if (_isEnabled != GetComponent<Button>().interactable)
		{
			_isEnabled = GetComponent<Button>().interactable;
			if (_isEnabled)
			{
				GetComponent<Image>().sprite = _onSprite;
				if (_shineNode != null)
				{
					_shineNode.SetActive(true);
				}
			}
			else
			{
				GetComponent<Image>().sprite = _offSprite;
				if (_shineNode != null)
				{
					_shineNode.SetActive(false);
				}
			}
		}
	}

	public void MouseDown()
	{
		// Only the left button pressed this frame counts, so a held button does not keep lowering
		// the button.
		if (_isEnabled && Input.GetMouseButtonDown(0))
		{
			base.transform.localPosition -= new Vector3(0f, 5f, 0f);
			if (_shineNode != null)
			{
				_shineNode.SetActive(false);
			}
		}
	}

	public void MouseExit()
	{
		if (_isEnabled)
		{
			// Restores the recorded y even if the button was not pressed; z is forced to 1 here
			// and in MouseUp.
			base.transform.localPosition = new Vector3(base.transform.localPosition.x, _y, 1f);
			if (_shineNode != null)
			{
				_shineNode.SetActive(true);
			}
		}
	}

	public void MouseUp()
	{
		if (_isEnabled && Input.GetMouseButtonUp(0))
		{
			base.transform.localPosition = new Vector3(base.transform.localPosition.x, _y, 1f);
			if (_shineNode != null)
			{
				_shineNode.SetActive(true);
			}
		}
	}
}
