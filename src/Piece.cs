/*
 * Plays a short debris burst for a grid cell using pooled Piece objects kept in a
 * GameObjectLayer's Pieces list. preSet fills the pool with ten hidden pieces. getOrCreateSprite
 * reuses the first inactive piece, or instantiates and registers a new one when none is free. play
 * positions, colours and animates the piece, then returns it to the pool after one second by
 * deactivating it and clearing its active flag.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Piece : MonoBehaviour
{
	/// <summary>
	/// Pool flag: true while a piece is handed out, false once destroy has returned it.
	/// </summary>
	private bool active;

	public SpriteRenderer _cube;

	private void Start()
	{
		float scale = UnityEngine.Random.Range(0.25f, 0.5f);
		base.transform.localScale = new Vector3(scale, scale, scale);
	}

	private void Update()
	{
	}

	public void play(Color32 color, float x, float y, bool isBigBoss)
	{
		// Later rows draw behind and higher x draws in front. For example, x=3, y=2 gives
		// 1000-200+30+5 = 835. Coordinates are truncated to int first.
		_cube.sortingOrder = 1000 - 100 * (int)y + 10 * (int)x + 5;
		_cube.color = color;
		Vector3 screenPosition = getScreenPosition(x, y);
		screenPosition.y += 0.7222222f;
		// Jump duration and drift are randomised per piece so a burst scatters unevenly; big
		// bosses lift the start one step higher and scale all three by 1.2.
		float duration = UnityEngine.Random.Range(0.22222222f, 0.4888889f);
		float x2 = UnityEngine.Random.Range(-1.2333333f, 1.2333333f);
		float y2 = UnityEngine.Random.Range(-0.7222222f, 0.7222222f);
		if (isBigBoss)
		{
			screenPosition.y += 0.7222222f;
			x2 *= 1.2f;
			y2 *= 1.2f;
			duration *= 1.2f;
		}
		base.transform.localPosition = screenPosition;
		_cube.transform.DOLocalJump(Vector3.zero, duration, 3, 0.5f);
		_cube.DOFade(0f, 0.5f).SetDelay(0.5f);
		base.transform.DOBlendableLocalMoveBy(cc.point(x2, y2), 0.5f);
		// The 1s delay outlasts the jump (at most about 0.59s) and the fade (ending at 1.0s), so
		// the piece is recycled only once it is invisible.
		this.scheduleOnce(delegate
		{
			destroy();
		}, 1f);
	}

	private void destroy()
	{
		base.gameObject.SetActive(false);
		active = false;
	}

	private Vector3 getScreenPosition(float x, float y)
	{
		// Maps grid coordinates to an isometric local position: x+y moves right, y-x moves up. For
		// example, (1,0) gives (-6.4111, -2.5, 0).
		return new Vector3(-7.6444f + (x + y) * 111f / 90f, -1.7778f + (y - x) * 65f / 90f, 0f);
	}

	public static Piece getOrCreateSprite(GameObjectLayer touchlayer)
	{
		Piece piece = null;
		// Linear scan; the first inactive piece wins, and the pool only grows when all pieces are
		// in use.
		for (int i = 0; i < touchlayer.Pieces.Count; i++)
		{
			piece = touchlayer.Pieces[i];
			if (!piece.active)
			{
				piece.gameObject.SetActive(true);
				piece.active = true;
				return piece;
			}
		}
		piece = create(touchlayer);
		piece.active = true;
		return piece;
	}

	public static Piece create(GameObjectLayer touchlayer)
	{
		Piece piece = UnityEngine.Object.Instantiate((GameObject)Resources.Load("Prefabs/Piece"), touchlayer.transform).GetComponent<Piece>();
		touchlayer.addPiece(piece);
		return piece;
	}

	public static void preSet(GameObjectLayer touchlayer)
	{
		for (int i = 0; i < 10; i++)
		{
			Piece piece = create(touchlayer);
			piece.gameObject.SetActive(false);
			piece.active = false;
		}
	}
}
