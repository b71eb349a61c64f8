/*
 * Fills and fades in the mission detail panel: an icon and title keyed by the mission type, one
 * row per task with a green or grey label, and a go button shown only when the mission has canPlay
 * set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using LitJson;

public class MissionInfo : MonoBehaviour
{
    public Image missionIcon = null;
    public Text missiontargetLabel = null;
    public Image[] requireIcons = null;
    public Text[] requireLabels = null;
    public Button goButton = null;
    public Image missionBack = null;

    public Image line = null;

    public Text buttonLabel = null;

    public GameObject taskNode = null;

    void Start()
    {

    }

    void Update()
    {

    }

    public void showMissionInfo(JsonData mission)
    {
        Sprite missionIconSprite = Resources.Load("Image/icon/icon_mission_" + mission["type"], typeof(Sprite)) as Sprite;
        missionIcon.sprite = missionIconSprite;
        missiontargetLabel.text = L.getText("mission_" + mission["type"]);
        // A missing or empty task list hides the whole task node; otherwise requireIcons and
        // requireLabels must hold at least as many slots as there are tasks.
        if (mission.ContainsKey("task") && mission["task"].Count > 0)
        {
            taskNode.gameObject.SetActive(true);
            for (int i = 0; i < mission["task"].Count; i++)
            {
                Sprite iconSprite = Resources.Load("Image/icon/icon_" + mission["task"][i]["stars"], typeof(Sprite)) as Sprite;
                requireIcons[i].sprite = iconSprite;
                requireLabels[i].text = I.TASK[mission["task"][i]["name"].ToString()].getDescByInfo(mission["task"][i], false);
                // Finished tasks, marked by isFin, get a green label and the rest grey.
                if (Tool.isTrue(mission["task"][i], "isFin"))
                {
                    requireLabels[i].color = new Color32(139, 236, 115, 255);
                }
                else
                {
                    requireLabels[i].color = new Color32(176, 176, 176, 255);
                }
            }
        }
        else
        {
            taskNode.gameObject.SetActive(false);
        }

        //禁用战斗
        if (mission.isTrue("canPlay"))
        {
            goButton.gameObject.SetActive(true);
        }
        else
        {
            goButton.gameObject.SetActive(false);
        }

        gameObject.SetActive(true);
        // Opacity is reset to zero after activation, so each opening fades from transparent to
        // full over 0.3 seconds.
        transform.setOpacity(0);
        transform.DOFadeWithChildren(1, 0.3f);
    }
}
