using UnityEngine;

public class CCSprite : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// The path is relative to Resources/Image. A missing asset leaves the renderer with no sprite.
    /// </summary>
    public void setSprite(string png)
    {
        Sprite sp = Resources.Load("Image/"+png, typeof(Sprite)) as Sprite;
        GetComponent<SpriteRenderer>().sprite = sp;
    }

    /// <summary>
    /// The tint multiplies the sprite colour.
    /// </summary>
    public void setColor(Color32 color)
    {
        GetComponent<SpriteRenderer>().color = color;
    }

    /// <summary>
    /// 设置Z
    /// </summary>
    /// <param name="z"></param>
    public void setLocalZOrder(int z)
    {
        this.transform.setLocalZOrder(z);
    }
}
