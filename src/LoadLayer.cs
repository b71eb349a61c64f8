/*
 * Provides the persistent loading overlay that Scenes drives. Start registers it with Scenes and
 * keeps it across scene loads. Each startLoad shows it and begins an async load with activation
 * held back. Update then releases activation and hides the overlay. The plain overload does this
 * with no hint panel. The two hint overloads show a background, either a hint text or a task list,
 * and animated dots. They wait one second before loading and fade the panel out once the new scene
 * has fully loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class LoadLayer : MonoBehaviour {
	public Image _black;

	public GameObject _hintNode;
	public Image _back;
	public Text _title, _detail;

	public Text _loading;
	public Image[] _icons;
	public Text[] _labels;

	public Transform _top;
	public Transform _bottom;

	public Image _logo;

	private bool isLoading;
	/// <summary>
	/// Set by SceneLoad, and null whenever no load is running.
	/// </summary>
	private AsyncOperation _async = null;

	private bool isHint = false;

	private float _time;
	private int _p;

	void Start () {
		// Must run before any Scenes.load call, or Scenes has no layer to use.
		Scenes.setLayer (this);
		DontDestroyOnLoad (gameObject);
		this.gameObject.SetActive (false);
	}

	void Update () {
		if (isLoading) {
			if (isHint) {
				if (_time > 0.5f) {
					addProgress ();
					_time = 0;
				}
				_time += Time.deltaTime;
				// In hint mode the load starts one second late, so _async is still null at first.
				if (_async != null) {
					// With activation held back, progress stops at 0.9. Allowing activation lets
					// it reach 1, and only then does the hint fade out over 0.5 s before the
					// overlay is hidden.
					if (_async.progress >= 1.0f) {
						_hintNode.transform.DOFadeWithChildren (0, 0.5f);
						this._async = null;
						isLoading = false;
						this.scheduleOnce (() => {
							this.gameObject.SetActive (false);
						}, 0.5f);
					} else if (_async.progress >= 0.9f) {
						this._async.allowSceneActivation = true;
					}
				}
			} else {
				// No null check is needed here: the plain startLoad starts the coroutine directly,
				// and its code up to the first yield runs inside StartCoroutine, so _async is
				// already set.
				if (_async.progress >= 0.9f) {
					this._async.allowSceneActivation = true;
					this._async = null;
					isLoading = false;
					this.gameObject.SetActive (false);
				}
			}
		}
	}

	IEnumerator SceneLoad(string sceneName) {
		this._async = SceneManager.LoadSceneAsync ("Scenes/" + sceneName);
		// Holding activation lets Update choose when the new scene replaces the current one.
		this._async.allowSceneActivation = false;
		yield return this._async;
	}

	//============
	public TweenerCore<Color, Color, ColorOptions> FadeIn() {
		return _black.DOFade (1.0f, 0.1f);
	}
	public TweenerCore<Color, Color, ColorOptions> FadeOut() {
		return _black.DOFade (0, 0.1f);
	}

	public void startLoad(string sceneName) {
		this.gameObject.SetActive (true);

		_hintNode.SetActive (false);
		isHint = false;
		this.StartCoroutine ("SceneLoad",sceneName);

		isLoading = true;
	}

	public void startLoad(string sceneName,string hint,int background) {
		this.gameObject.SetActive (true);

		_hintNode.SetActive (true);
		_hintNode.transform.setOpacity (255);
		Sprite backSprite = Resources.Load (GC.getBackgroundPng (background), typeof(Sprite)) as Sprite;
		_back.sprite = backSprite;
		// The top and bottom bars are pushed 45 units outward, then slide back into place over 0.1
		// s.
		_top.localPosition = _top.localPosition + new Vector3 (0, 45, 0);
		_top.DOBlendableLocalMoveBy (new Vector3 (0, -45, 0), 0.1f);
		_bottom.localPosition = _bottom.localPosition + new Vector3 (0, -45, 0);
		_bottom.DOBlendableLocalMoveBy (new Vector3 (0, 45, 0), 0.1f);

		_title.transform.parent.gameObject.SetActive (true);
		_icons[0].transform.parent.gameObject.SetActive (false);

		// The title key is the hint key with "_title" added. For example, "hint3" uses
		// "hint3_title".
		_title.text = "「 " + L.getText (hint + "_title") + " 」";
		_detail.text = L.getText (hint);
		_loading.text = L.getText ("loading");
		isHint = true;

		backSprite = Resources.Load ("Image/" + GC.getTitle(), typeof(Sprite)) as Sprite;
		_logo.sprite = backSprite;

		_time = 0f;
		_p = 0;
		isLoading = true;

		// The one-second wait before loading keeps the hint on screen for at least that long.
		this.scheduleOnce(() => {
			this.StartCoroutine ("SceneLoad",sceneName);
		}, 1f);
	}

	public void startLoad(string sceneName,List<iTask> tasks,int background) {
		this.gameObject.SetActive (true);

		_hintNode.SetActive (true);
		_hintNode.transform.setOpacity (255);
		Sprite backSprite = Resources.Load (GC.getBackgroundPng (background), typeof(Sprite)) as Sprite;
		_back.sprite = backSprite;
		_top.localPosition = _top.localPosition + new Vector3 (0, 45, 0);
		_top.DOBlendableLocalMoveBy (new Vector3 (0, -45, 0), 0.1f);
		_bottom.localPosition = _bottom.localPosition + new Vector3 (0, -45, 0);
		_bottom.DOBlendableLocalMoveBy (new Vector3 (0, 45, 0), 0.1f);

		// Shows the task panel instead of the title and hint text.
		_title.transform.parent.gameObject.SetActive (false);
		_icons[0].transform.parent.gameObject.SetActive (true);

		if (tasks.Count > 0) {
			// Each task fills the icon and label with the same index, so tasks.Count must not
			// exceed _icons.Length or _labels.Length.
			for (int i = 0; i < tasks.Count; i++) {
				iTask task = tasks [i];
				backSprite = Resources.Load ("Image/icon/icon_" + task.getStar(), typeof(Sprite)) as Sprite;
				_icons [i].sprite = backSprite;
				_labels [i].text = task.getDesc (false);
			}
		}

		_loading.text = L.getText ("loading");
		isHint = true;

		backSprite = Resources.Load ("Image/" + GC.getTitle(), typeof(Sprite)) as Sprite;
		_logo.sprite = backSprite;

		_time = 0f;
		_p = 0;
		isLoading = true;

		this.scheduleOnce(() => {
			this.StartCoroutine ("SceneLoad",sceneName);
		}, 1f);
	}

	public void addProgress() {
		_p++;
		string[] points = new string[]{"", ".", "..", "...",};
		// Cycles the dots with the tick counter: _p 1 gives ".", 3 gives "...", and 4 wraps back
		// to none.
		int index = _p % (points.Length);
		_loading.text = L.getText ("loading") + points [index];
	}
}
