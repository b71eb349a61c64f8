/*
 * Fills a hero piece card for one hero record and class. It sets a background by the class's
 * element, the title, the class type, the hero icon, a piece count over a maximum that depends on
 * skin rank, a rank description and rank stars. Rank, piece count and skin ownership come from the
 * option data returned by DB.getOption(), indexed by class and then by the record's ID.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class HeroPiece : MonoBehaviour {

    // 背景
    public Image _back;
    // 标题
    public Text _title;
    // 类型
    public Text _type;
    // 图标
    public Image _icon;
    // 数量标签
    public Text _qtyLabel;
    // 描述
    public Text _descLabel;
    // 星星
    public List<Image> stars;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void init(JsonData info, string iclass)
    {
        // Classes other than monk, mage and archer leave the element empty, giving the path
        // Image/card/card__back.
        string ele = "";
        if (iclass == "monk")
        {
            ele = "fire";
        }
        else if (iclass == "mage")
        {
            ele = "water";
        }
        else if (iclass == "archer")
        {
            ele = "earth";
        }
        //背景
        {
            Sprite sp = Resources.Load("Image/card/card_" + ele + "_back", typeof(Sprite)) as Sprite;
            _back.sprite = sp;
        }
        //标题
        {
            _title.text = " " + info["name"] + " ";
        }
        //类型
        {
            _type.text = L.getText("class_" + iclass);
        }
        //图标
        {
            Sprite sp = Resources.Load("Image/object/" + info["hero"], typeof(Sprite)) as Sprite;
            _icon.sprite = sp;
        }
        // 数量标签
        {
            var option = DB.getOption();
            int rank = option["skinrank"][iclass][info["ID"].ToInt()].ToInt();
            var data = option["piece"][iclass][info["ID"].ToInt()];
            bool hasSkin = option["skinget"][iclass].isTrue(info["ID"].ToInt());

            // The maximum is 50 without the skin or at rank 0, 100 at rank 1, 200 at rank 2, and
            // the dash at any higher rank; e.g. 30 pieces at rank 1 read 30 / 100.
            string maxVal = "——";
            if (!hasSkin)
            {
                maxVal = "50";
            }
            else if (rank == 0)
            {
                maxVal = "50";
            }
            else if (rank == 1)
            {
                maxVal = "100";
            }
            else if (rank == 2)
            {
                maxVal = "200";
            }

            string str = data + " / " + maxVal;
            _qtyLabel.text = str;
        }
        // 描述
        {
            var option = DB.getOption();

            int rank = option["skinrank"][iclass][info["ID"].ToInt()].ToInt();

            string desc = "";
            int padding = 0;
            bool hasSkin = option["skinget"][iclass].isTrue(info["ID"].ToInt());

            // The description follows the same cases; ranks 0 to 2 add a line with the skin's
            // _up0, _up1 or _up2 text, and padding shifts the star row.
            if (!hasSkin)
            {
                desc = L.getText("heropiece_unlock");
            }
            else if (rank == 0)
            {
                desc = L.getText("heropiece_nextrank") + "\n";
                desc += L.getText(info["skin"] + "_up0");
            }
            else if (rank == 1)
            {
                desc = L.getText("heropiece_nextrank") + "\n";
                desc += L.getText(info["skin"] + "_up1");
            }
            else if (rank == 2)
            {
                desc = L.getText("heropiece_nextrank") + "\n";
                desc += L.getText(info["skin"] + "_up2");
                padding = -7;
            }
            else
            {
                desc = L.getText("heropiece_max");
                padding = -14;
            }
            _descLabel.text = desc;
            // The first rank stars are shown at x = padding + 14·i, which keeps the row centered:
            // rank 1 gives 0, rank 2 gives -7 and 7, and rank 3 with padding -14 gives -14, 0 and
            // 14. Stars follow rank alone, not skin ownership.
            for (int i = 0; i < stars.Count; i ++)
            {
                if (rank > i)
                {
                    stars[i].gameObject.SetActive(true);
                    Vector3 ori = stars[i].transform.localPosition;
                    stars[i].transform.localPosition = new Vector3(padding + 14 * i, ori.y, ori.z);
                }
                else
                {
                    stars[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
