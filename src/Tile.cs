/*
 * Draws and animates one floor tile built from four sprite layers. setTile hides tiles of type 4,
 * which canSee then reports as not visible. Other tiles get a random top variant, a random board
 * sprite, the bottom sprite for the given background, and a slightly randomised colour taken from
 * the tile record. drop, up, arrive and changeColor move or recolour the top afterward.
 * setLocalZOrder must account for the two upper layers having a doubled order scale.
 */
using System;
using DG.Tweening;
using LitJson;
using UnityEngine;

public class Tile : MonoBehaviour
{
	public GameObject top;

	public GameObject bottom;

	public GameObject realtop;

	public GameObject board;

	public GameObject topNode;

	public GameObject tileNode;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void setLocalZOrder(int z)
	{
		// Offsets are added to the prefab's existing orders. Top and bottom get z, while realtop
		// and board get 2z+110: with z=3 and base 0, realtop becomes 116. Calling this more than
		// once keeps adding.
		top.GetComponent<SpriteRenderer>().sortingOrder = z + top.GetComponent<SpriteRenderer>().sortingOrder;
		bottom.GetComponent<SpriteRenderer>().sortingOrder = z + bottom.GetComponent<SpriteRenderer>().sortingOrder;
		realtop.GetComponent<SpriteRenderer>().sortingOrder = z * 2 + realtop.GetComponent<SpriteRenderer>().sortingOrder + 110;
		board.GetComponent<SpriteRenderer>().sortingOrder = z * 2 + board.GetComponent<SpriteRenderer>().sortingOrder + 110;
	}

	public void setTile(JsonData tileInfo, int background)
	{
		if (tileInfo["type"].ToInt() == 4)
		{
			base.gameObject.SetActive(false);
			return;
		}
		// Integer Range excludes the upper bound, so variants are 1 to 4 and board sprites are
		// rows 0-1 by columns 0-4.
		int topVariant = UnityEngine.Random.Range(1, 5);
		string topName = "tile_top" + topVariant;
		Sprite topSprite = (Resources.Load("Image/tiles/" + topName, typeof(Sprite)) as Sprite);
		top.GetComponent<SpriteRenderer>().sprite = topSprite;
		Color32 color = randomColor(GC.color[GC.colorName[tileInfo["color"].ToInt()]]);
		top.GetComponent<SpriteRenderer>().color = color;
		realtop.GetComponent<SpriteRenderer>().color = color;
		Sprite bottomSprite = (Resources.Load(GC.getTileBottom(background), typeof(Sprite)) as Sprite);
		bottom.GetComponent<SpriteRenderer>().sprite = bottomSprite;
		int boardRow = UnityEngine.Random.Range(0, 2);
		int boardColumn = UnityEngine.Random.Range(0, 5);
		Sprite boardSprite = (Resources.Load("Image/tiles/tile_board_" + boardRow + "_" + boardColumn, typeof(Sprite)) as Sprite);
		board.GetComponent<SpriteRenderer>().sprite = boardSprite;
	}

	private Color32 randomColor(Color32 color)
	{
		float shade = UnityEngine.Random.Range(0.9f, 1f);
		// Scales RGB by a random 0.9 to 1.0 and keeps alpha; for example, r=200 with shade 0.95
		// becomes 190.
		return new Color32((byte)((float)(int)color.r * shade), (byte)((float)(int)color.g * shade), (byte)((float)(int)color.b * shade), color.a);
	}

	public bool canSee()
	{
		return base.gameObject.activeSelf;
	}

	public void drop()
	{
		// Sinks the top 0.222 over 0.8s and darkens both top layers to 60%; for example, a channel
		// of 190 becomes 114.
		topNode.transform.DOLocalMoveY(-0.22222222f, 0.8f).SetEase(Ease.InSine);
		Color color = top.GetComponent<SpriteRenderer>().color;
		color.r *= 0.6f;
		color.g *= 0.6f;
		color.b *= 0.6f;
		top.GetComponent<SpriteRenderer>().color = color;
		realtop.GetComponent<SpriteRenderer>().color = color;
	}

	public void arrive()
	{
		Sequence sequence = DOTween.Sequence();
		// A 0.2s bounce: the top dips to -0.222, overshoots to 0.133, then settles at 0.
		sequence.Append(topNode.transform.DOLocalMoveY(-0.22222222f, 0.05f));
		sequence.Append(topNode.transform.DOLocalMoveY(0.13333334f, 0.1f));
		sequence.Append(topNode.transform.DOLocalMoveY(0f, 0.05f));
	}

	public void up(JsonData tileInfo)
	{
		// Raises the top back to 0 and recolours it from the record with a new random shade,
		// rather than reversing the 60% darkening from drop.
		topNode.transform.DOLocalMoveY(0f, 0.8f).SetEase(Ease.InSine);
		Color32 color = randomColor(GC.color[GC.colorName[tileInfo["color"].ToInt()]]);
		top.GetComponent<SpriteRenderer>().color = color;
		realtop.GetComponent<SpriteRenderer>().color = color;
	}

	public void changeColor(JsonData tileInfo)
	{
		Color32 color = randomColor(GC.color[GC.colorName[tileInfo["color"].ToInt()]]);
		top.GetComponent<SpriteRenderer>().color = color;
		realtop.GetComponent<SpriteRenderer>().color = color;
	}
}
