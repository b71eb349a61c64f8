/*
 * Holds the arrow renderer and a stored point for a movable area, and lets callers set the arrow's
 * draw order.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoveArea : MonoBehaviour
{
	public SpriteRenderer _arrow;

	public Vector3 point;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void setLocalZOrder(int z)
	{
		// Assigns the order outright rather than adding to it, so repeated calls do not
		// accumulate.
		_arrow.sortingOrder = z;
	}
}
