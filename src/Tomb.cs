/*
 * Displays a tomb's wait counter and cooldown bar from a JSON record, and sets the sorting order
 * on its canvases.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class Tomb : MonoBehaviour
{
	public Transform _cdBar;

	public Text _waitLabel;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void setInfo(JsonData info)
	{
		_waitLabel.text = info["wait"].ToString();
	}

	public void updateTrap(JsonData info)
	{
		if (!info.isTrue("canMove"))
		{
			// While canMove is false, the bar width is wait over maxwait as floats; for example,
			// wait 2 of maxwait 4 tweens the bar to half width.
			float x = (float)info["wait"].ToInt() / (float)info["maxwait"].ToInt();
			_cdBar.DOScaleX(x, 0.2f);
		}
		_waitLabel.text = info["wait"].ToString();
	}

	public void setLocalZOrder(int z, int zIndex)
	{
		// Passing true includes inactive child canvases, so hidden parts also get the new order.
		Canvas[] componentsInChildren = base.transform.GetComponentsInChildren<Canvas>(true);
		if (componentsInChildren != null && componentsInChildren.Length > 0)
		{
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				// Every canvas gets the same absolute value z+2-zIndex; for example, z=10 and
				// zIndex=1 gives 11.
				componentsInChildren[i].sortingOrder = z + 2 - zIndex;
			}
		}
	}
}
