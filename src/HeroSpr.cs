/*
 * Draws one hero as layered sprites (front and back views with borders, a shadow, a hurt overlay
 * and a scroll icon) plus a passive-skill label node, and plays DOTween animations on them. init
 * loads the sprites for a skin and should run first, because it sets _zIndexUp and _pieces. faceTo
 * shows either the front or the back view and mirrors it. Most motion methods animate whichever of
 * those two views is active. setLocalZOrder moves every renderer's sorting order by the change
 * since its previous call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
public class HeroSpr:MonoBehaviour
{
	public SpriteRenderer front;
	public SpriteRenderer frontBorder;
	public SpriteRenderer back;
	public SpriteRenderer backBorder;
	public SpriteRenderer shadow;
	int _zIndexUp;
	/// <summary>
	/// Holds the offset (z + _zIndexUp) applied by the previous setLocalZOrder, so the next call
	/// can replace it instead of adding to it.
	/// </summary>
	int _zIndex;
	List<Color32> _pieces;
	public Transform _passiveNode;
	public Text _passiveLabel;
	public StorkeLabel _skillLabel;
	public  SpriteRenderer _hurt;

	public SpriteRenderer _scroll;


	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void init(iHero hero,bool isFade,int skin,int zIndexUp)
	{
		_zIndexUp=zIndexUp;
		// Resources.Load returns null when no asset exists at the path, so the renderer then shows
		// no sprite.
		Sprite sprite=Resources.Load("Image/object/"+hero.getPng(skin),typeof(Sprite)) as Sprite;
		front.sprite=sprite;

		Sprite border=Resources.Load("Image/win32/hero/"+hero.getBorder(skin),typeof(Sprite)) as Sprite;
		frontBorder.sprite=border;

		Sprite backSprite=Resources.Load("Image/object/"+hero.getBackPng(skin),typeof(Sprite)) as Sprite;
		back.sprite=backSprite;

		Sprite back_border=Resources.Load("Image/win32/hero/"+hero.getBackBorder(skin),typeof(Sprite)) as Sprite;
		backBorder.sprite=back_border;

		// A faded hero is a translucent preview: alpha 180 of 255, green borders and no shadow.
		if(isFade)
		{
			shadow.gameObject.SetActive(false);
			front.color=new Color32(255, 255, 255, 180);
			frontBorder.color=new Color32(50, 255, 50, 180);
			back.color=new Color32(255, 255, 255, 180);
			backBorder.color=new Color32(50, 255, 50, 180);
			_passiveNode.setOpacity(180);
			_skillLabel.transform.setOpacity(180);
		}
		_pieces=hero.getPieces(skin);
	}

	public void faceTo(JsonData p)
	{
		// Each direction component is matched as -1, 0 or 1. Any y of 1, or x of -1 with y of 0,
		// shows the back view. The other listed pairs show the front view. An x scale of -1
		// mirrors the view. A pair such as (0,0) matches no branch and leaves the sprites
		// unchanged.
		if(p["x"].Equals(0d) && p["y"].Equals(1d))
		{
			front.gameObject.SetActive(false);
			back.gameObject.SetActive(true);
			back.transform.localScale=new Vector3(1,1,1);
		}
		else if(p["x"].Equals(1d) && p["y"].Equals(1d))
		{
			front.gameObject.SetActive(false);
			back.gameObject.SetActive(true);
			back.transform.localScale=new Vector3(1,1,1);
		}
		else if(p["x"].Equals(1d) && p["y"].Equals(0d))
		{
			front.gameObject.SetActive(true);
			back.gameObject.SetActive(false);
			front.transform.localScale=new Vector3(-1,1,1);
		}
		else if(p["x"].Equals(1d) && p["y"].Equals(-1d))
		{
			front.gameObject.SetActive(true);
			back.gameObject.SetActive(false);
			front.transform.localScale=new Vector3(-1,1,1);
		}
		else if(p["x"].Equals(0d) && p["y"].Equals(-1d))
		{
			front.gameObject.SetActive(true);
			back.gameObject.SetActive(false);
			front.transform.localScale=new Vector3(1,1,1);
		}
		else if(p["x"].Equals(-1d) && p["y"].Equals(-1d))
		{
			front.gameObject.SetActive(true);
			back.gameObject.SetActive(false);
			front.transform.localScale=new Vector3(1,1,1);
		}
		else if(p["x"].Equals(-1d) && p["y"].Equals(0d))
		{
			front.gameObject.SetActive(false);
			back.gameObject.SetActive(true);
			back.transform.localScale=new Vector3(-1,1,1);
		}
		else if(p["x"].Equals(-1d) && p["y"].Equals(1d))
		{
			front.gameObject.SetActive(false);
			back.gameObject.SetActive(true);
			back.transform.localScale=new Vector3(-1,1,1);
		}
	}

	public void setLocalZOrder(int z)
	{
		// Example: a base order of 2, _zIndexUp 1 and z 10 give 2+10+1-0 = 13, and _zIndex becomes
		// 11. A later z of 20 gives 13+20+1-11 = 23, which is the base 2 plus 21. This holds only
		// if nothing else changes sortingOrder between calls.
		front.GetComponent<SpriteRenderer>().sortingOrder=z+front.GetComponent<SpriteRenderer>().sortingOrder+_zIndexUp-_zIndex;
		frontBorder.GetComponent<SpriteRenderer>().sortingOrder=z+frontBorder.GetComponent<SpriteRenderer>().sortingOrder+_zIndexUp-_zIndex;
		back.GetComponent<SpriteRenderer>().sortingOrder=z+back.GetComponent<SpriteRenderer>().sortingOrder+_zIndexUp-_zIndex;
		backBorder.GetComponent<SpriteRenderer>().sortingOrder=z+backBorder.GetComponent<SpriteRenderer>().sortingOrder+_zIndexUp-_zIndex;
		shadow.GetComponent<SpriteRenderer>().sortingOrder=z+shadow.GetComponent<SpriteRenderer>().sortingOrder+_zIndexUp-_zIndex;
		_hurt.GetComponent<SpriteRenderer>().sortingOrder=z+_hurt.GetComponent<SpriteRenderer>().sortingOrder+_zIndexUp-_zIndex;
		_scroll.GetComponent<SpriteRenderer>().sortingOrder=z+_scroll.GetComponent<SpriteRenderer>().sortingOrder+_zIndexUp-_zIndex;
		_zIndex=z+_zIndexUp;
	}

	public void drop()
	{
		SpriteRenderer m_t=front;
		if(back.gameObject.activeSelf)
			m_t=back;
		// Lifts the view by 800/60 ≈ 13.3 units. It then falls to -0.22, bounces to +0.22 and
		// settles at 0 over 0.35 s, while the shadow fades in.
		m_t.transform.localPosition=m_t.transform.localPosition+new Vector3(0, 800/60f, 0);
		Sequence action=DOTween.Sequence();
		action.Append(m_t.transform.DOLocalMoveY(-800/60f/60f, 0.2f));


		action.Append(m_t.transform.DOLocalMoveY(800/60f/60f, 0.05f));

		action.Append(m_t.transform.DOLocalMoveY(0, 0.1f));
		shadow.transform.setOpacity(0);
		shadow.DOFade(1, 0.2f);
	}

	public void clearPassive()
	{
		_passiveNode.gameObject.SetActive(false);
	}
	public void showPassiveAction(string pName)
	{
		_passiveLabel.text=L.getText(I.PASSIVE[pName]["label"]);
		_passiveNode.gameObject.SetActive(true);
		_passiveNode.setOpacity(255);
		// Grows from zero to full size in 0.3 s, then fades out with its children after one
		// second. The node stays active until clearPassive.
		_passiveNode.localScale=new Vector3(0, 0, 0);
		_passiveNode.DOScale(new Vector3(1, 1, 1), 0.3f);
		this.scheduleOnce(()=>{
			_passiveNode.DOFadeWithChildren(0, 0.3f);
		},1);
	}


	public void showPassive(string pName)
	{
		_passiveLabel.text=L.getText(I.PASSIVE[pName]["label"]);
		_passiveNode.gameObject.SetActive(true);
	}
	public void showSkinLabel(string label)
	{
		// A null or empty label hides the label node.
		if(label!=null && label.Length>0)
		{
			_skillLabel.text=label;
			_skillLabel.gameObject.SetActive(true);
		}
		else
		{
			_skillLabel.gameObject.SetActive(false);
		}
	}

	//隐藏显示轮廓
	public void showOutline(bool isShow)
	{
		frontBorder.gameObject.SetActive(isShow);
		backBorder.gameObject.SetActive(isShow);
	}

	public void oneStep()
	{
		SpriteRenderer m_s_t=front;
		if(back.gameObject.activeSelf)
			m_s_t=back;
		Sequence action=DOTween.Sequence();
		// Makes two hops of height 60/135 ≈ 0.44 over 0.5 s. The zero-length move then snaps the
		// view back to the origin.
		action.Append(m_s_t.transform.DOLocalJump(new Vector3(0, 0, 0), 60/135f,2,0.5F));
	
		action.Append(m_s_t.transform.DOLocalMove(new Vector3(0, 0, 0), 0));
	}

	public void fly()
	{
		SpriteRenderer m_o_t=front;
		if(back.gameObject.activeSelf)
			m_o_t=back;
		Sequence action=DOTween.Sequence();
		// These three sequences run together: the view rises 0.67 and returns over 1 s while it
		// and the shadow fade out and back in.
		action.Append(m_o_t.transform.DOLocalMove(new Vector3(0, 40/60f, 0), 0.5f));
		action.Append(m_o_t.transform.DOLocalMove(new Vector3(0, 0, 0), 0.5f));
	

		Sequence fade_a=DOTween.Sequence();
		fade_a.Append(m_o_t.DOFade(0, 0.5f));
		fade_a.Append(m_o_t.DOFade(1, 0.5f));

		Sequence fade_b=DOTween.Sequence();
		fade_b.Append(shadow.DOFade(0, 0.5f));
		fade_b.Append(shadow.DOFade(1, 0.5f));
	}

	public void flash()
	{
		SpriteRenderer m_m_t=front;
		if(back.gameObject.activeSelf)
			m_m_t=back;
		Sequence action=DOTween.Sequence();
		// Vanishes in 0.015 s and waits 0.22 s. It then jumps up 0.44, reappears and slides down
		// over 0.25 s.
		action.Append(m_m_t.DOFade(0, 0.015f));
		action.Append(m_m_t.transform.DOLocalMove(new Vector3(0, 60/135f, 0), 0).SetDelay(0.22f));
		action.Append(m_m_t.DOFade(1, 0.015f));

		action.Append(m_m_t.transform.DOLocalMove(new Vector3(0, 0, 0), 0.25f));


		Sequence fade_c=DOTween.Sequence();
		fade_c.Append(shadow.DOFade(0, 0.15f));
		fade_c.Append(shadow.DOFade(1, 0.15f).SetDelay(0.22f));
	}

	public List<Color32> getPieces()
	{
		// Null until init has run.
		return _pieces;
	}

	public void toNextFloor()
	{
		SpriteRenderer node=front;
		if(back.gameObject.activeSelf)
			node=back;
		// Alpha is not restored here, so both stay invisible until faded back in.
		shadow.DOFade(0, 0.5f);
		node.DOFade(0, 0.5f);
	}

	public void charge(float delayTime)
	{
		SpriteRenderer node=front;
		if(back.gameObject.activeSelf)
			node=back;

		// One hop of 0.2 s, starting after delayTime seconds.
		node.transform.DOLocalJump(cc.point(0, 0), 60/135f, 1, 0.2f).SetDelay(delayTime);
	}

	public void castSkill(string png)
	{
		SpriteRenderer node=front;
		if(back.gameObject.activeSelf)
			node=back;
		node.transform.DOLocalJump(cc.point(0, 0), 60/135f, 1, 0.3f);
		_scroll.gameObject.SetActive(true);
		_scroll.transform.localPosition=new Vector3(0, 60/60f, 0);
		Sprite spr=Resources.Load("Image/icon/"+png,typeof(Sprite)) as Sprite;
		_scroll.sprite=spr;
		// Resets to opaque white, because an earlier cast left the scroll at zero alpha.
		_scroll.color=Color.white;
		// Rises one more unit over 1 s, fading out during the second half. It is then hidden after
		// one second.
		_scroll.transform.DOBlendableLocalMoveBy(new Vector3(0, 60/60f, 0), 1);
		_scroll.DOFade(0, 0.5f).SetDelay(0.5f);

		this.scheduleOnce(()=>{
			_scroll.gameObject.SetActive(false);
		},1);
	}
}
