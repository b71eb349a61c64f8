using System;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The battle's effects over the board: damage numbers, skill names, boss words and the flying
/// attacks. It only shows; the results are already worked out by GameLayer. Positions are in this
/// layer's units, 90 to one unit of the board layers.
/// </summary>
public class GameEffectLayer : MonoBehaviour
{
    /// <summary>
    /// 获取屏幕坐标
    /// </summary>
    public Vector3 getScreenPosition(float x, float y)
    {
        // GameObjectLayer.getScreenPosition times 90: (0,0) maps to (-688, -160) and one step on
        // x or y moves 111 across and 65 up or down.
        return new Vector3(-688f + (x + y) * 111f, -160f + (y - x) * 65f);
    }

    /// <summary>
    /// One number per entry at its tile: "-d" for damage, "+d" in green for a heal (negative d).
    /// </summary>
    public void showDamages(JsonData damages)
    {
        for (int i = 0; i < damages.Count; i++)
        {
            int d = damages[i]["d"].ToInt();
            string label = "" + d;
            Color32 color = GC.color.red;
            if (d > 0)
            {
                label = "-" + d;
            }
            else if (d < 0)
            {
                label = "+" + (-d);
                color = GC.color.green;
            }
            Vector3 pos = getScreenPosition(damages[i]["x"].ToFloat(), damages[i]["y"].ToFloat());
            showLabel("Prefabs/DamageLabel", label, color, pos + new Vector3(0, 90, 0));
        }
    }

    /// <summary>
    /// The skill name over the boss; a big boss stands two tiles high.
    /// </summary>
    public void showBossSkill(float x, float y, string label, bool isBigBoss)
    {
        float up = 90;
        if (isBigBoss)
        {
            up = 180;
        }
        showLabel("Prefabs/SkillLabel", label, GC.color.red, getScreenPosition(x, y) + new Vector3(0, up, 0));
    }

    public void showHeroSkill(float x, float y, string label)
    {
        showLabel("Prefabs/SkillLabel", label, cc.color(233, 228, 153), getScreenPosition(x, y) + new Vector3(0, 90, 0));
    }

    /// <summary>
    /// The boss's words across the top of the board; BossWords fades and removes them.
    /// </summary>
    public void showBossWords(string words)
    {
        GameObject go = Instantiate((GameObject)Resources.Load("Prefabs/BossWords"), transform);
        go.transform.localPosition = new Vector3(0, 200, 0);
        BossWords bossWords = go.GetComponent<BossWords>();
        bossWords.text = words;
        bossWords.ToFade();
    }

    /// <summary>
    /// Each attack with "v" flies from its "s" tile to its "e" tile in 0.2 s, in its colour "c".
    /// The others (a heal taken back, a shot shown another way) fly nothing.
    /// </summary>
    public void showAttacks(JsonData attacks)
    {
        for (int i = 0; i < attacks.Count; i++)
        {
            if (attacks[i].isTrue("v"))
            {
                flyAttack(getScreenPosition(attacks[i]["s"]["x"].ToFloat(), attacks[i]["s"]["y"].ToFloat()), attacks[i]["e"], attacks[i]["c"].ToString(), 0.2f);
            }
        }
    }

    /// <summary>
    /// The cowboy's shots, one every 1/9 s, each flying 0.2 s from the cowboy to its target.
    /// </summary>
    public void showCowboyAttack(JsonData attacks)
    {
        for (int i = 0; i < attacks.Count; i++)
        {
            JsonData attack = attacks[i];
            this.scheduleOnce(() =>
            {
                flyAttack(getScreenPosition(attack["s"]["x"].ToFloat(), attack["s"]["y"].ToFloat()), attack["e"], attack["c"].ToString(), 0.2f);
            }, i / 9f);
        }
    }

    /// <summary>
    /// Scroll magic: "s" is already a position in this layer and "e" a tile. Each bolt flies 0.4 s,
    /// the time GameLayer waits before it applies the magic.
    /// </summary>
    public void showCaseMagic(JsonData magics)
    {
        for (int i = 0; i < magics.Count; i++)
        {
            flyAttack(cc.point(magics[i]["s"]), magics[i]["e"], magics[i]["c"].ToString(), 0.4f);
        }
    }

    private void flyAttack(Vector3 start, JsonData end, string color, float duration)
    {
        Vector3 target = getScreenPosition(end["x"].ToFloat(), end["y"].ToFloat());
        GameObject go = Instantiate((GameObject)Resources.Load("Prefabs/AttackFly"), transform);
        // Radians to degrees (180 / pi).
        float degree = (float)Math.Atan2(target.y - start.y, target.x - start.x) * 57.29578f;
        go.GetComponent<AttackFly>().init(degree, color);
        go.transform.localPosition = start;
        go.transform.DOLocalMove(target, duration);
        Destroy(go, duration);
    }

    /// <summary>
    /// Rises 40 over 0.8 s, fading out over its last 0.3 s, then is removed.
    /// </summary>
    private void showLabel(string prefab, string text, Color32 color, Vector3 pos)
    {
        GameObject go = Instantiate((GameObject)Resources.Load(prefab), transform);
        StorkeLabel label = go.GetComponent<StorkeLabel>();
        label.text = text;
        label.setFontFillColor(color);
        go.transform.localPosition = pos;
        go.transform.DOBlendableLocalMoveBy(new Vector3(0, 40, 0), 0.8f);
        go.GetComponent<Text>().DOFade(0, 0.3f).SetDelay(0.5f);
        Destroy(go, 0.8f);
    }
}
