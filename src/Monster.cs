/*
 * Shows one monster on the board and drives its visual effects. setInfo runs first: it loads the
 * body, outline, shadow and aura sprites from Resources, with folders chosen by boss and mutant
 * status, records whether a second body image exists and keeps the colour list. Later calls react
 * to game state: updateMonster swaps body images and shows a static damage sprite, setHurt plays a
 * grow-and-fade damage effect, showTarget animates a marker and setLocalZOrder shifts the draw
 * order of every child sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;

public class Monster : MonoBehaviour {
    public SpriteRenderer _png;
    public SpriteRenderer _png2;
    public SpriteRenderer _pngBorder;
    public SpriteRenderer _png2Border;
    public SpriteRenderer _shadow;
    public SpriteRenderer _aura;
    public SpriteRenderer _hurt;
    public SpriteRenderer _target;

    /// <summary>
    /// True once setInfo has loaded a second body image; updateMonster only swaps images when it is
    /// set.
    /// </summary>
    bool _hasOtherPng;
    /// <summary>
    /// Offset applied by the last setLocalZOrder call, starting at 0, so that the next call can
    /// remove it.
    /// </summary>
    int _zIndex;

    List<Color32> _pieces;

    // Use this for initialization
    void Start () {

    }

    // Update is called once per frame
    void Update () {

    }

    /// <summary>
    /// Big bosses load from boss/ folders and others from monster/; bodies come from Image/object
    /// and outlines from Image/win32, but mutants take both from Image/win32/mutant/ regardless of
    /// boss status.
    /// </summary>
    public void setInfo(iMonster monster, JsonData info) {
        string monsterPath = "monster/";
        if (monster.isBigBoss()) monsterPath = "boss/";

        Sprite sp;
        if (info.isTrue("isMutant")) {
            sp = Resources.Load("Image/win32/mutant/" + monster.getMutantPng(), typeof(Sprite)) as Sprite;
            _png.GetComponent<SpriteRenderer>().sprite = sp;
            sp = Resources.Load("Image/win32/mutant/" + monster.getMutantBorder(), typeof(Sprite)) as Sprite;
            _pngBorder.GetComponent<SpriteRenderer>().sprite = sp;
        } else {
            sp = Resources.Load("Image/object/" + monsterPath + monster.getPng(), typeof(Sprite)) as Sprite;
            _png.GetComponent<SpriteRenderer>().sprite = sp;
            sp = Resources.Load("Image/win32/" + monsterPath + monster.getBorder(), typeof(Sprite)) as Sprite;
            _pngBorder.GetComponent<SpriteRenderer>().sprite = sp;
        }

        if (monster.getOtherPng() != null) {
            _hasOtherPng = true;
            sp = Resources.Load("Image/object/" + monsterPath + monster.getOtherPng(), typeof(Sprite)) as Sprite;
            _png2.GetComponent<SpriteRenderer>().sprite = sp;
            sp = Resources.Load("Image/win32/" + monsterPath + monster.getOtherBorder(), typeof(Sprite)) as Sprite;
            _png2Border.GetComponent<SpriteRenderer>().sprite = sp;
        }

        sp = Resources.Load("Image/object/" + monster.getShadow(), typeof(Sprite)) as Sprite;
        _shadow.GetComponent<SpriteRenderer>().sprite = sp;

        _pieces = monster.getPieces();
        // Elite types 1, 2 and 3 load a blue, red or yellow aura and show it.
        if (info["elitetype"].ToInt() != ELITETYPE.normal) {
            string png = "";
            switch (info["elitetype"].ToInt()) {
                case 1: png = "aura_blue"; break;
                case 2: png = "aura_red"; break;
                case 3: png = "aura_yellow"; break;
            }
            sp = Resources.Load("Image/object/" + png, typeof(Sprite)) as Sprite;
            _aura.GetComponent<SpriteRenderer>().sprite = sp;
            _aura.gameObject.SetActive(true);
        }
    }

    public void setHurt(string png, bool isBigBoss, bool isShow) {
        // Killing running tweens and resetting scale and colour first matters: a previous fade
        // leaves alpha at 0, so the new sprite would otherwise stay invisible.
        _hurt.DOKill();
        _hurt.transform.DOKill();
        _hurt.transform.localScale = new Vector3(1, 1, 1);

        // 重置颜色
        _hurt.color = new Color32(255, 255, 255, 255);

        Sprite sp = Resources.Load("Image/object/" + png, typeof(Sprite)) as Sprite;
        _hurt.GetComponent<SpriteRenderer>().sprite = sp;
        // End scale of the grow tween: the sprite doubles from 1 to 2, or from 2 to 4 for a big
        // boss, while fading out over 0.5 seconds.
        int ratio = 2;
        if (isBigBoss) {
            _hurt.transform.localPosition = new Vector3(0, 2, 0);
            _hurt.transform.localScale = new Vector3(2, 2, 2);
            ratio = 4;
        }

        if (isShow) _hurt.gameObject.SetActive(true);
        _hurt.transform.DOScale(new Vector3(ratio, ratio, ratio), 0.5f);
        _hurt.DOFade(0, 0.5f);
    }

    public void updateMonster(JsonData monster) {
        if (_hasOtherPng) {
            _png.gameObject.SetActive(!monster.isTrue("isOtherPng"));
            _png2.gameObject.SetActive(monster.isTrue("isOtherPng"));
        }

        // Always hidden first; it reappears only when tempHurt is set, as a static sprite with no
        // tween.
        _hurt.gameObject.SetActive(false);

        if (monster.isNotNull("tempHurt")) {
            _hurt.DOKill();
            _hurt.transform.DOKill();
            _hurt.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);

            // 重置颜色
            _hurt.color = new Color32(255, 255, 255, 255);

            _hurt.gameObject.SetActive(true);
            Sprite sp = Resources.Load("Image/object/attack_damage_" + monster["tempHurt"], typeof(Sprite)) as Sprite;
            _hurt.GetComponent<SpriteRenderer>().sprite = sp;

            if (monster.isTrue("isBigBoss")) {
                _hurt.transform.localPosition = new Vector3(0, 2, 0);
                _hurt.transform.localScale = new Vector3(2, 2, 2);
            }
        }
    }

    public void showTarget(bool isBigBoss) {
        string png = "icon_target";
        if (isBigBoss) png = "icon_target_big";
        Sprite sp = Resources.Load("Image/object/" + png, typeof(Sprite)) as Sprite;
        _target.GetComponent<SpriteRenderer>().sprite = sp;

        _target.gameObject.SetActive(true);
        // Four 0.2-second moves wobble the marker from its start offset to the local origin in 0.8
        // seconds.
        _target.transform.localPosition = new Vector3(-0.22222222f, -0.22222222f, 0);
        Sequence seq = DOTween.Sequence();
        seq.Append(_target.transform.DOLocalMove(new Vector3(-0.22222222f, 0.11111111f, 0), 0.2f));
        seq.Append(_target.transform.DOLocalMove(new Vector3(-0.11111111f, 0.04444445f, 0), 0.2f));
        seq.Append(_target.transform.DOLocalMove(new Vector3(0.04444445f, -0.06666667f, 0), 0.2f));
        seq.Append(_target.transform.DOLocalMove(new Vector3(0, 0, 0), 0.2f));
    }

    public void removeTarget() {
        _target.gameObject.SetActive(false);
    }

    public List<Color32> getPieces() {
        return _pieces;
    }

    public void castSkill() {
        _png.transform.DOLocalJump(new Vector3(0, 0, 0), 0.44444445f, 1, 0.3f);
    }

    public void setLocalZOrder(int z) {
        // Passing true includes inactive children, so hidden aura, hurt and target sprites shift
        // too.
        SpriteRenderer[] list = transform.GetComponentsInChildren<SpriteRenderer>(true);
        if (list != null && list.Length > 0) {
            for (int i = 0; i < list.Length; i++) {
                // Takes the old offset out and puts the new one in, keeping relative order:
                // starting at _zIndex 0, a child at 3 becomes 13 after setLocalZOrder(10), then 7
                // after setLocalZOrder(4).
                list[i].sortingOrder = z + list[i].sortingOrder - _zIndex;
            }
        }
        _zIndex = z;
    }

    public void showOutline(bool isShow) {
        _pngBorder.gameObject.SetActive(isShow);
        _png2Border.gameObject.SetActive(isShow);
    }
}
