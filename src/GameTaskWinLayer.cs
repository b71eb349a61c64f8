/*
 * Drives one panel that serves two purposes: a pre-stage task list and a post-win summary. Both
 * modes fill the icons, labels and check marks from the current task list. The _isTask flag
 * records which mode is showing, so only the task view can be closed back to preparation. The win
 * view also animates the checks of finished tasks and reports the finished count to SM.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameTaskWinLayer : MonoBehaviour {

	// Use this for initialization

    public GameObject _taskTitle;
    public GameObject _winTitle;
    public Image[] _icons;
    public Text[] _labels;
    public GameObject[] _checks;
    public GameObject _goButton;
    private bool _isTask;
    

    void Start () {

		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// The _icons, _labels and _checks arrays are indexed by task, so each must hold at least as
    /// many entries as there are tasks.
    /// </summary>
    public void initTaskLayer()
    {
        _isTask = true;
        _taskTitle.SetActive(true);
        _winTitle.SetActive(false);
        _goButton.SetActive(false);
        List<iTask> tasks = TASK.getTasks();
        if (tasks.Count > 0)
        {
            for (int i = 0; i < tasks.Count; i++)
            {
                iTask task = tasks[i];
                Sprite icon = Resources.Load("Image/icon/icon_" + task.getStar(), typeof(Sprite)) as Sprite;
                _icons[i].sprite = icon;
                _labels[i].text = task.getDesc(true);
                if (task.isFinish())
                {
                    _labels[i].color = cc.color(139, 236, 115);
                    _checks[i].SetActive(true);
                }
                else
                {
                    _labels[i].color = cc.color(176, 176, 176);
                    _checks[i].SetActive(false);
                }
            }
        }
        
        this.gameObject.SetActive(true);
    }
    public void closeTask()
    {
        if (_isTask)
        {
            this.gameObject.SetActive(false);
            // Calls setPrepare on this object and its ancestors to hand control back to the
            // preparation step.
            this.SendMessageUpwards("setPrepare");
        }        
    }

    /// <summary>
    /// Check marks for finished tasks pop in 0.3s apart, starting at 0.4s. Each label turns green
    /// partway through its check animation.
    /// </summary>
    public void initWinLayer()
    {
        this.gameObject.SetActive(true);
        _isTask = false;
        _taskTitle.SetActive(false);
        _winTitle.SetActive(true);
        _winTitle.transform.localScale = new Vector3(3, 3, 3);
        _winTitle.transform.DOScale(new Vector3(1, 1, 1), 0.25f);
        _goButton.SetActive(false);

        List<iTask> tasks = TASK.getTasks();
        int countAnim = 0;
        int count = 0;
        if (tasks.Count > 0)
        {
            for (int i = 0; i < tasks.Count; i++)
            {
                iTask task = tasks[i];
                Sprite icon = Resources.Load("Image/icon/icon_" + task.getStar(), typeof(Sprite)) as Sprite;
                _icons[i].sprite = icon;
                _labels[i].color = cc.color(176, 176, 176);
                _checks[i].SetActive(false);
                _labels[i].text = task.getDesc(true);
                if (task.isFinish())
                {
                    _checks[i].SetActive(true);
                    _checks[i].transform.localScale = Vector3.zero;
                    _checks[i].transform.DOScale(Vector3.one, 0.3f).SetDelay(0.4f + 0.3f * countAnim);
                    countAnim++;
                    // The label is copied into a per-iteration local because the for loop shares i
                    // across all closures.
                    Text label = _labels[i];
                    this.scheduleOnce(() =>
                    {
                        label.color = cc.color(139, 236, 115);
                    }, 0.25f + 0.3f * countAnim);
                    count++;
                }
            }
        }
        _goButton.transform.setOpacity(0);
        _goButton.transform.localPosition = _goButton.transform.localPosition - new Vector3(50, 0);
        this.scheduleOnce(() =>
        {
            _goButton.SetActive(true);
            _goButton.transform.DOBlendableLocalMoveBy(new Vector3(50, 0), 0.3f);
            _goButton.transform.DOFadeWithChildren(1, 0.3f);
        }, 0.4f + countAnim * 0.3f + 0.1f); 

        // Only the finished-task count is reported, followed by SM's restore and experience steps.
        SM.addTaskcomplete(count);
        SM.restoreUpdates();
        SM.countexp();
        Tool.playSE("se_win");
    }
}
