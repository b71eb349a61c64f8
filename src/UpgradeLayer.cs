/*
 * Drives the skin upgrade panel for the current hero skin. A skin has three tiers, each bought
 * with skin pieces, and gems cover any shortfall at the skin's piecevalue per piece. updateInfo
 * rebuilds the tier list in upgradeArray and works out the gem price, stars, colours and arrow
 * from the skin's rank and pieces. upgrade reads that same upgradeArray, so updateInfo must run
 * first, which showLayer ensures. Each upgrade writes rank, pieces and gems into the option data,
 * saves it, and asks ancestors to rerun updateStatus.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using LitJson;

public class UpgradeLayer : MonoBehaviour
{
    public Image backImage;
    public RectTransform back;
    public Transform leftBorder;
    public Transform rightBorder;
    public Text pieceLabel;
    public Text needLabel;
    public Button confirmButton;
    public List<Image> starts;
    public List<Text> descLabels;
    public List<Text> qtyLabels;
    public GameObject arrow;
    /// <summary>
    /// Tier list for the shown skin. It is rebuilt by every updateInfo call and read by upgrade.
    /// </summary>
    JsonData upgradeArray;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public void showLayer()
    {
        gameObject.SetActive(true);

        // Every child except CloseBack and Back fades in from transparent. closeLayer fades the
        // same set out.
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).name != "CloseBack" &&
               transform.GetChild(i).name != "Back")
            {
                Image image = transform.GetChild(i).GetComponent<Image>();
                if (image != null)
                {
                    image.color = new Color32(255, 255, 255, 0);
                    image.DOFade(1.0f, 0.3f);
                }
                Text text = transform.GetChild(i).GetComponent<Text>();
                if (text != null)
                {
                    text.color = new Color32(255, 255, 255, 0);
                    text.DOFade(1.0f, 0.3f);
                }
            }
        }


        backImage.color = new Color32(255, 255, 255, 0);
        backImage.DOFade(1.0f, 0.3f);
        // Over 0.3 s, the back panel narrows from 480 to 280 wide while the borders move in from
        // ±240 to ±140.
        back.sizeDelta = new Vector2(480, 600);
        back.DOSizeDelta(new Vector2(280, 600), 0.3f);
        leftBorder.localPosition = new Vector3(-240, 0);
        leftBorder.DOLocalMoveX(-140, 0.3f);
        rightBorder.localPosition = new Vector3(240, 0);
        rightBorder.DOLocalMoveX(140, 0.3f);


        updateInfo();
    }

    public void updateInfo()
    {
        int skinIdx = SM.getStatus()["skin"].ToInt();
        JsonData skinJS = SM.getHero().getSkinJson(skinIdx);
        string skin = skinJS["skin"] + "";
        // Tier ids are the skin name plus _up0, _up1 and _up2, costing 50, 100 and 200 pieces. The
        // rank is the number of tiers already bought and indexes the next tier.
        string upgradeStr = "[{\"id\":\"" + skin + "_up0\",\"cost\":50},{\"id\":\"" + skin + "_up1\",\"cost\":100},{\"id\":\"" + skin + "_up2\",\"cost\":200}]";
        upgradeArray = JsonMapper.ToObject(upgradeStr);
        int rank = (int)SM.getHero().getSkinRank(skinIdx);
        int currpiece = (int)SM.getHero().getSkinPiece(skinIdx);
        pieceLabel.text = currpiece + "";
        int val = 0;
        string valStr = "";
        bool canBuy = true;
        // A rank of 3 or more means every tier is bought, so the price shows a dash and the button
        // stays disabled.
        if (rank > 2)
        {
            valStr = "——";
            canBuy = false;
        }
        else
        {
            // Only missing pieces are paid in gems. For example, at rank 1 (cost 100) with 60
            // pieces and a piecevalue of 5, 40 pieces are missing and the price is 200 gems. With
            // 120 pieces, the price is 0.
            int diff = upgradeArray[rank]["cost"].ToInt() - currpiece;
            if (diff > 0)
            {
                val = diff * skinJS["piecevalue"].ToInt();
                if (val > SM.getStatus()["gem"].ToInt())
                {
                    canBuy = false;
                }
            }
            valStr = val + "";
        }

        needLabel.text = valStr;


        // Red marks an unaffordable tier. A finished skin stays white even though canBuy is false.
        if (rank <= 2 && canBuy == false)
            needLabel.color = new Color32(255, 0, 0, 255);
        else
            needLabel.color = new Color32(255, 255, 255, 255);

        confirmButton.interactable = canBuy;
        arrow.SetActive(false);
        // Tiers below the rank are green, the current tier is white with the arrow beside it, and
        // later tiers are grey. Rows sit 47 units apart from y 83, so tier 1's arrow is at y 36.
        // At rank 3 no tier is current, and the arrow stays hidden.
        for (int i = 0; i < upgradeArray.Count; i++)
        {
            if (rank > i)
            {
                Sprite spr = (Resources.Load("Image/icon/icon_star", typeof(Sprite)) as Sprite);
                starts[i].GetComponent<Image>().sprite = spr;
            }
            else
            {
                Sprite spr = (Resources.Load("Image/icon/icon_star_blank", typeof(Sprite)) as Sprite);
                starts[i].GetComponent<Image>().sprite = spr;
            }
            descLabels[i].text = L.getText("" + upgradeArray[i]["id"]);

            if (i < rank)
            {
                descLabels[i].color = new Color32(97, 255, 43, 255);
                qtyLabels[i].color = new Color32(97, 255, 43, 255);
            }
            else if (i > rank)
            {
                descLabels[i].color = new Color32(200, 200, 200, 255);
                qtyLabels[i].color = new Color32(200, 200, 200, 255);
            }
            else
            {
                descLabels[i].color = new Color32(255, 255, 255, 255);
                qtyLabels[i].color = new Color32(255, 255, 255, 255);
                arrow.SetActive(true);
                arrow.transform.localPosition = new Vector3(-120, 83 - i * 47, 0);
            }
        }
    }

    public void upgrade()
    {
        JsonData option = DB.getOption();
        int skinIdx = SM.getStatus()["skin"].ToInt();
        JsonData skinJS = SM.getHero().getSkinJson(skinIdx);
        int rank = (int)SM.getHero().getSkinRank(skinIdx);
        int currpiece = (int)SM.getHero().getSkinPiece(skinIdx);
        int val = 0;
        // Pieces are spent first. A shortfall is paid in gems and the pieces drop to 0. Otherwise
        // the tier cost comes out of the pieces, so 120 pieces against a cost of 100 leaves 20.
        int diff = upgradeArray[rank]["cost"].ToInt() - currpiece;
        if (diff > 0)
        {
            val = diff * skinJS["piecevalue"].ToInt();
            currpiece = 0;
        }
        else
        {
            currpiece -= upgradeArray[rank]["cost"].ToInt();
        }
        rank = rank + 1;

        // Rank and pieces are stored per class and skin index in the option data, and the status
        // gem total is copied into the option gems before saving.
        option["skinrank"][SM.getStatus()["class"].ToString()][SM.getStatus()["skin"].ToInt()] = rank;
        option["piece"][SM.getStatus()["class"].ToString()][SM.getStatus()["skin"].ToInt()] = currpiece;


        SM.getStatus()["gem"] = SM.getStatus()["gem"].ToInt() - val;
        option["gem"] = SM.getStatus()["gem"];
        DB.saveOption(option);
        SM.updateStatus();
        updateInfo();
        gameObject.SendMessageUpwards("updateStatus");
        // updateInfo has already placed the arrow on the new tier. Here it is set back to the
        // previous row and tweened down 47 units to show the step. After the last tier no row is
        // current, so the arrow stays hidden.
        if (rank <= 2)
        {
            arrow.transform.localPosition = new Vector3(-120, 83 - (rank - 1) * 47, 0);
            arrow.transform.DOLocalMoveY(83 - rank * 47, 0.2f);
        }
        SteamAchieve.checkHeros();
    }

    public void closeLayer()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).name != "CloseBack" &&
               transform.GetChild(i).name != "Back")
            {
                Image image = transform.GetChild(i).GetComponent<Image>();
                if (image != null)
                {
                    image.DOFade(0.0f, 0.3f);
                }
                Text text = transform.GetChild(i).GetComponent<Text>();
                if (text != null)
                {
                    text.DOFade(0.0f, 0.3f);
                }
            }
        }
        backImage.DOFade(0.0f, 0.3f);
        back.sizeDelta = new Vector2(280, 600);
        back.DOSizeDelta(new Vector2(480, 600), 0.3f);
        leftBorder.localPosition = new Vector3(-140, 0);
        leftBorder.DOLocalMoveX(-240, 0.3f);
        rightBorder.localPosition = new Vector3(140, 0);
        rightBorder.DOLocalMoveX(240, 0.3f);

        // Deactivation waits 0.3 s, matching the fade and slide tweens.
        Invoke("hide", 0.3f);
    }

    public void hide()
    {
        gameObject.SetActive(false);
    }
}
