/*
 * Lays out the image cubes of an attack trail along one direction. init tints every cube with a
 * colour looked up by name, places each cube at a fixed distance from the origin along the given
 * angle, and makes each one fainter than the one before. It then sets their draw order from the
 * sign of the angle.
 */
using DG.Tweening;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AttackFly : MonoBehaviour
{
    public Image[] _cubes;
    void Start()
    {
    }

    void Update()
    {
    }

    public void init(float degree,string color)
    {  Dictionary<string,Color32> colors =  new Dictionary<string,Color32>();
        colors.Add("red",cc.color(230,141,144));
        colors.Add("blue",cc.color(150,152,225));
        colors.Add("green",cc.color(141, 239, 117));
        colors.Add("yellow",cc.color(233, 228, 153));
        colors.Add("purple",cc.color(161, 78, 255));
        colors.Add("heal",cc.color(213, 250, 196));
        colors.Add("grey",cc.color(150, 150, 150));
        // For each cube, r is its distance along the direction and o is its alpha. Cube 0 sits at
        // the origin fully opaque, and cube 2 sits 54 units out with alpha 55.
        JsonData startPs = JsonMapper.ToObject("[{\"r\":0,\"o\":255},{\"r\":31,\"o\":155},{\"r\":54,\"o\":55}]");
        float radians = 0.017453292f * degree;
        // Indexing the dictionary throws KeyNotFoundException for any colour name not added above.
        Color32 color1 = colors[color];

        for (int i = 0; i < _cubes.Length; i++)
        {
            _cubes[i].color = new Color32(color1.r,color1.g,color1.b, (byte)startPs[i]["o"].ToInt());
            float dx = 0 + Mathf.Cos(radians) * startPs[i]["r"].ToInt();
            float dy = 0 + Mathf.Sin(radians) * startPs[i]["r"].ToInt();
            _cubes[i].transform.localPosition = new Vector3(dx, dy, 0);
            // A positive degree requests sibling indices counting down from the cube count (3, 2,
            // 1 for three cubes); otherwise it requests 0, 1, 2. This flips which end of the trail
            // is drawn on top.
            _cubes[i].transform.SetSiblingIndex(degree>0?_cubes.Length-i:i);
        }
    }
}
