/*
 * Builds the achievement screen. initLayer reads the saved star counts and achievement entries,
 * unlocks each entry whose fire, water and earth requirements are met, and saves them. It also
 * keeps a display copy that carries isNew and percent. showAchieve filters that copy by element,
 * sorts it with CardComparer and starts at page 0; showAchievePage then fills five rows per page,
 * and setPagePoint draws the page dots and arrows. Rows send their data back up to
 * showNewContentDetail, which builds a preview of the content. initLayer must fill _tempAchieve
 * before any filter or page call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;
public class AchieveLayer : MonoBehaviour
{
    public ElementButton _allbutton;
    public ElementButton _firebutton;
    public ElementButton _waterbutton;
    public ElementButton _earthbutton;
    public GameObject _goButton;

    public GameObject _newContentNode;
    public GameObject _pointNode;
    public GameObject _preButton;
    public GameObject _nextButon;
    public GameObject _detailNode;

    /// <summary>
    /// Display copy of every achievement with the UI-only fields isNew and percent; these are never
    /// written to the saved data.
    /// </summary>
    JsonData _tempAchieve;
    /// <summary>
    /// Filtered, sorted view of _tempAchieve that the page methods index into.
    /// </summary>
    JsonData _currentAchieve;
    /// <summary>
    /// Zero-based page into _currentAchieve; each page holds five entries.
    /// </summary>
    int _pageIndex;    



    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void initLayer() {
        gameObject.SetActive(true);
        JsonData option = DB.getOption();
        JsonData achieve = DB.getAchieve();
        // Index 1 of each element's stars array is the count shown against 185 by ElementButton
        // and also checked by SteamAchieve.checkMissions.
        int fireQty = option["stars"]["fire"][1].ToInt();
        int waterQty = option["stars"]["water"][1].ToInt();
        int earthQty = option["stars"]["earth"][1].ToInt();
        _firebutton.showQty(fireQty);
        _waterbutton.showQty(waterQty);
        _earthbutton.showQty(earthQty);
        // The copy is taken before the loop, so unlock flags are written to both the saved data
        // and the copy, while isNew and percent go only to the copy.
        _tempAchieve = Tool.copyJson(achieve);
        for (int i = 0, ic = achieve.Count; i < ic; i++) {
            // Entries already unlocked are skipped, so isNew is set only on the call where the
            // thresholds are first met; later visits load unlock as saved and show no new mark.
            if (!achieve[i].isTrue("unlock")) {
                if (fireQty >= achieve[i]["fire"].ToInt() &&
                    waterQty >= achieve[i]["water"].ToInt() &&
                    earthQty >= achieve[i]["earth"].ToInt()) {
                    achieve[i]["unlock"] = true;
                    _tempAchieve[i]["unlock"] = true;
                    _tempAchieve[i]["isNew"] = true;
                }
            }
            // Progress counts each element only up to its requirement, so surplus stars in one
            // element cannot cover another. Example: stars 10/3/0 against requirements 5/6/4 give
            // (5+3+0)*100/15 = 53.3, stored rounded as 53.
            float percent = ((Mathf.Min(fireQty, achieve[i]["fire"].ToInt()) + 
                Mathf.Min(waterQty, achieve[i]["water"].ToInt()) +
                Mathf.Min(earthQty, achieve[i]["earth"].ToInt())) * 100f) /
                (achieve[i]["fire"].ToInt() +
                 achieve[i]["water"].ToInt() +
                 achieve[i]["earth"].ToInt());
            _tempAchieve[i]["percent"] = Mathf.Round(percent);
        }
        // Only the unlock flags set above reach storage.
        DB.saveAchieve(achieve);
        showAchieve("");
        // The go button starts transparent and 50 units to the left, then slides back and fades in
        // over 0.3 in the callback scheduled with 0.2.
        _goButton.transform.setOpacity(0);
        _goButton.transform.localPosition -= new Vector3(50, 0, 0);
        this.scheduleOnce(() =>
        {
            _goButton.SetActive(true);
            _goButton.transform.DOBlendableLocalMoveBy(new Vector3(50, 0, 0), 0.3f);
            _goButton.transform.DOFadeWithChildren(1, 0.3f);
        }, 0.2f);
    }
    public void showAchieve(string element)
    {

        // An empty element means no filter; otherwise only entries that require at least one star
        // of that element are kept, each copied so the view does not share nodes with
        // _tempAchieve.
        if (element == "")
        {
            _currentAchieve = Tool.copyJson(_tempAchieve);
        }
        else
        {
            _currentAchieve = JsonMapper.ToObject("[]");
            for (int i = 0, ic = _tempAchieve.Count; i < ic; i++)
            {
                if (_tempAchieve[i][element].ToInt() > 0)
                {
                    _currentAchieve.Add(Tool.copyJson(_tempAchieve[i]));
                }
            }
        }
        _currentAchieve = cardSort(_currentAchieve);

        // Every filter change re-sorts the view and returns to the first page.
        _pageIndex = 0;
        showAchievePage(_pageIndex);
        buttonShow(element);
    }
    void showAchievePage(int index)
    {
        _newContentNode.removeAllChildren();

        var prefab = (GameObject)Resources.Load("Prefabs/NewContent");
        // Shows up to five rows starting at 5*index; with 12 entries, page 2 gets min(5, 12-10) =
        // 2 rows, entries 10 and 11.
        for (int i = 0, ic = Mathf.Min(5, _currentAchieve.Count - 5 * index); i < ic; i++) {
            GameObject card = Instantiate(prefab, _newContentNode.transform);
            card.GetComponent<NewContent>().init(_currentAchieve[5 * index + i]);
            // Rows step down 48 units from y 103.7.
            card.transform.localPosition = new Vector3(0, 103.7f - 48 * i, 0);
        }
        setPagePoint(_currentAchieve.Count, index);

    }

    void buttonShow(string element) {
        _allbutton.setEnabled(true);
        _firebutton.setEnabled(true);
        _waterbutton.setEnabled(true);
        _earthbutton.setEnabled(true);
        if (element == "")
        {
            _allbutton.setEnabled(false);
        }else if (element == "fire") {
            _firebutton.setEnabled(false);
        }else if (element == "water")
        {
            _waterbutton.setEnabled(false);
        }
        else if (element == "earth")
        {
            _earthbutton.setEnabled(false);
        }
    }
    void setPagePoint(int total, int index)
    {
        _pointNode.removeAllChildren();
        // Dividing by 5f keeps the result fractional so Ceil rounds up: 12 entries give 3 pages,
        // and zero entries give 0 pages, no dots and no arrows.
        float countPage = Mathf.Ceil(total / 5f);
        var prefab = (GameObject)Resources.Load("Prefabs/pagePoint");
        for (int i = 0; i < countPage; i++)
        {
            GameObject point = Instantiate(prefab, _pointNode.transform);
            // Centres the dots 36 units apart around x 0; countPage is a float, so the division by
            // 2 is not truncated. With 3 pages the dots sit at -36, 0 and 36; with 2 pages they
            // sit at -18 and 18.
            point.transform.localPosition = new Vector3((1 - countPage + 2 * i) / 2 * 36, 0, 0);
            if (i != index)
            {
                // The current page keeps the prefab's own colour; every other dot is dimmed grey.
                point.GetComponent<Image>().color = new Color32(150, 150, 150, 255);
            }
        }
        // The back arrow shows from page 1 on, and the forward arrow on every page but the last.
        _preButton.SetActive(index > 0);
        _nextButon.SetActive(index < countPage - 1);

    }

    /// <summary>
    /// Moves by the signed step i and redraws; the filter and sort stay as they are, and the dots
    /// and arrows are rebuilt by showAchievePage.
    /// </summary>
    public void changePage(int i) {
        _pageIndex += i;
        showAchievePage(_pageIndex);
    }
    /// <summary>
    /// Returns a new JsonData array in CardComparer order; List.Sort is not stable, so entries the
    /// comparer calls equal may swap places.
    /// </summary>
    static JsonData cardSort(JsonData array)
    {
        List<JsonData> objs = new List<JsonData>();
        for (int i = 0; i < array.Count; i++)
        {
            objs.Add(array[i]);
        }
        objs.Sort(new CardComparer());
        JsonData newArray = new JsonData();
        newArray.SetJsonType(JsonType.Array);
        for (int j = 0; j < objs.Count; j++)
        {
            newArray.Add(objs[j]);
        }
        return newArray;
    }

    public void showNewContentDetail(string json)
    {
        // info is the serialized entry that a NewContent row sent up; its type picks which preview
        // is built, and its name feeds the card, suit or text lookup.
        JsonData info = JsonMapper.ToObject(json);
        _detailNode.removeAllChildren();
        // Clears any previous preview and shows the panel that holds the detail node.
        _detailNode.transform.parent.gameObject.SetActive(true);
        if (info["type"].ToString() == "card")
        {
            JsonData card = CM.getOneNewCard(info["name"].ToString());
            var prefab = (GameObject)Resources.Load("Prefabs/Card1");
            GameObject obj = Instantiate(prefab, _detailNode.transform);
            obj.GetComponent<Card>().init(card);
            obj.transform.localScale = new Vector3(1.38f, 1.38f, 1.38f);
            obj.transform.localPosition = new Vector3(0, 0, 0);
            obj.GetComponent<Card>().showHideDetail(true);
            obj.GetComponent<Card>().setDetailLeftRight(true);
            obj.GetComponent<Card>().setCanTouch(false);
        }else if (info["type"].ToString() == "set")
        {
            // Every card of the suit is laid out in one row, spaced 200 apart around the centre,
            // so 3 cards sit at -200, 0 and 200.
            JsonData info0 = CM.getSuitCards(info["name"].ToString());
            var prefab = (GameObject)Resources.Load("Prefabs/Card1");
            for(int i = 0, ic = info0.Count; i < ic; i++)
            {
                GameObject obj = Instantiate(prefab, _detailNode.transform);
                obj.GetComponent<Card>().init(info0[i]);
                obj.transform.localScale = new Vector3(1.38f, 1.38f, 1.38f);
                obj.transform.localPosition = new Vector3((1 - info0.Count + 2 * i) / 2f * 200, 0, 0);
                obj.GetComponent<Card>().showHideDetail(false);
                obj.GetComponent<Card>().setDetailLeftRight(true);
                obj.GetComponent<Card>().setCanTouch(false);

            }
        }else if(info["type"].ToString() == "stone")
        {
            // The stone, selectstart and refresh types each show a Goods item built from a JSON
            // description with localized desc and detail text, with its icon moved up 25 and
            // resized to 50 by 44.
            JsonData successdesc = JsonMapper.ToObject("{ \"png\":\"win32/newcon_stone\",\"pngpos\":null,\"qty\":0,\"desc\":\"" + L.getText("newcontentdesc_stone") + "\",\"detail\":\"" + L.getText("newcontentdesc_stone_desc") + "\"}");
            var prefab = (GameObject)Resources.Load("Prefabs/Good1");
            GameObject obj = Instantiate(prefab, _detailNode.transform);
            obj.GetComponent<Goods>().init(successdesc);
            obj.transform.localScale = new Vector3(1.38f, 1.38f, 1.38f);
            obj.transform.localPosition = new Vector3(0, 0, 0);
            obj.GetComponent<Goods>().setCanTouch(false);
            Transform icon = obj.GetComponent<Goods>().getIcon().transform;
            icon.transform.localPosition = new Vector3(0, 25, 0);
            icon.GetComponent<RectTransform>().sizeDelta = new Vector2(50, 44);


        } else if (info["type"].ToString() == "selectstart")
        {
            JsonData successdesc = JsonMapper.ToObject("{ \"png\":\"win32/newcon_selectstart\",\"pngpos\":null,\"qty\":0,\"desc\":\"" + L.getText("newcontentdesc_selectstart") + "\",\"detail\":\"" + L.getText("newcontentdesc_selectstart_desc") + "\"}");
            var prefab = (GameObject)Resources.Load("Prefabs/Good1");
            GameObject obj = Instantiate(prefab, _detailNode.transform);
            obj.GetComponent<Goods>().init(successdesc);
            obj.transform.localScale = new Vector3(1.38f, 1.38f, 1.38f);
            obj.transform.localPosition = new Vector3(0, 0, 0);
            obj.GetComponent<Goods>().setCanTouch(false);
            Transform icon = obj.GetComponent<Goods>().getIcon().transform;
            
            icon.transform.localPosition = new Vector3(0, 25, 0);
            icon.GetComponent<RectTransform>().sizeDelta = new Vector2(50, 44);

        }else if(info["type"].ToString() == "refresh")
        {
            // Unlike stone and selectstart, the refresh texts take the entry's name as a
            // parameter.
            JsonData successdesc = JsonMapper.ToObject("{ \"png\":\"win32/newcon_refresh\",\"pngpos\":null,\"qty\":0,\"desc\":\"" + L.getText("newcontentdesc_refresh", info["name"].ToString()) + "\",\"detail\":\"" + L.getText("newcontentdesc_refresh_desc", info["name"].ToString()) + "\"}");
            var prefab = (GameObject)Resources.Load("Prefabs/Good1");
            GameObject obj = Instantiate(prefab, _detailNode.transform);
            obj.GetComponent<Goods>().init(successdesc);
            obj.transform.localScale = new Vector3(1.38f, 1.38f, 1.38f);
            obj.transform.localPosition = new Vector3(0, 0, 0);
            obj.GetComponent<Goods>().setCanTouch(false);
            Transform icon = obj.GetComponent<Goods>().getIcon().transform;
            icon.transform.localPosition = new Vector3(0, 25, 0);
            icon.GetComponent<RectTransform>().sizeDelta = new Vector2(50, 44);
        }
    }

    public void closeLayer()
    {
        // Sends achieveFinish to this object and its ancestors; the layer does not hide itself
        // here.
        SendMessageUpwards("achieveFinish");
    }	

    /// <summary>
    /// Orders entries with new ones first; among the rest, locked before unlocked; among locked
    /// ones, higher percent first. Every other pair compares as 0.
    /// </summary>
    public class CardComparer : IComparer<JsonData>
    {
        public int Compare(JsonData a, JsonData b)
        {
            // Differing isNew values decide at once, putting the new entry first.
            if (!a["isNew"].Equals(b["isNew"]))
            {
                if (a["isNew"].Equals(true))
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }
            if (!a.isTrue("isNew") && !b.isTrue("isNew"))
            {
                // Among entries that are not new, an unlocked one sorts after a locked one.
                if (!a["unlock"].Equals(b["unlock"]))
                {
                    if (a["unlock"].Equals(true))
                    {
                        return 1;
                    }
                    else
                    {
                        return -1;
                    }
                }
                if (!a.isTrue("unlock") && !b.isTrue("unlock"))
                {
                    // Descending percent: a at 80 and b at 50 give 50-80 = -30, so a comes first.
                    return b["percent"].ToInt() - a["percent"].ToInt();
                }
            }

            return 0;
        }
    }
}
