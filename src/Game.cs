using UnityEngine;
using System.Collections.Generic;

public class Game : MonoBehaviour {

	#region Serialized Field
	[SerializeField]
	private HeroDialogStart _heroDialog;
	[SerializeField]
	private CountDown _countDown;
	#endregion

	private HeroSkill heroskill;
	private GameObject _dialogTap;
	private bool isPlay;
	private bool isContinue;

	#region Event
	void Start () {
		heroskill = GetComponent<HeroSkill> ();
		_dialogTap = _heroDialog.transform.Find ("dialog_tap").gameObject;
		_countDown.FNISHED += GameStart;
	}

	void Update () {
		// A tap once "dialog_tap" shows hides it and starts the countdown.
		if (_heroDialog.enabled && _dialogTap.activeSelf && Input.GetMouseButtonDown (0)) {
			_heroDialog.enabled = false;
			_dialogTap.SetActive (false);
			_countDown.StartCount ();
		}
		heroskill._heroList.RemoveAll (h => h == null);
		// No hero left: the first time the player may continue, then the game is over.
		if (isPlay && (GameStatus.LIFE <= 0 || heroskill._heroList.Count == 0)) {
			isPlay = false;
			CloseScene.openAdditive (PlayerStatus.isLanguage + (isContinue ? "_GameOver" : "_GameContinue"));
			isContinue = true;
		}
	}
	#endregion

	#region Public Function
	/// <summary>
	/// Brings a hero back above the finished floor, with the spikes cleared, and play goes on.
	/// </summary>
	public void Continue () {
		GameStatus.LIFE = 1;
		BlCreate _blCreate = GameObject.Find ("_Controller_Game").GetComponent<BlCreate> ();
		foreach (BlSpike _spike in _blCreate.GetComponentsInChildren<BlSpike> ())
			_spike.destroy ();
		CreateHero ("hero", PlayerStatus.CTID, new Vector3 (0f, _blCreate.floor + 1f));
		Invoke ("Walk", 0.1f);
	}
	#endregion

	#region Private Function
	/// <summary>
	/// The countdown is over: the heroes that walked in start playing.
	/// </summary>
	private void GameStart () {
		GameStatus.G_TIMER = (long)System.DateTime.Now.Subtract (new System.DateTime (1970, 1, 1)).TotalMilliseconds;
		List<AnimationCharWalk> _walkers = _heroDialog.hero;
		CreateHero ("hero", PlayerStatus.CTID, _walkers [0].transform.position);
		for (int i = 1; i < _walkers.Count; i++)
			CreateHero ("shadow", _walkers [i].tid, _walkers [i].transform.position).isFriend = true;
		GameStatus.LIFE = _walkers.Count;
		_heroDialog.gameObject.SetActive (false);
		Invoke ("Walk", 0.1f);
	}

	private void Walk () {
		// The lead runs from its Start; the followers stand until told to walk.
		for (int i = 1; i < heroskill._heroList.Count; i++)
			heroskill._heroList [i].walk ();
		isPlay = true;
	}

	private HeroController CreateHero (string prefab, string tid, Vector3 pos) {
		pos.x = Mathf.Clamp (pos.x, -4f, 4f);
		GameObject _go = Instantiate (Resources.Load<GameObject> ("Prefabs/Game/char/" + prefab), pos, Quaternion.identity);
		HeroController _hero = _go.GetComponent<HeroController> ();
		_hero.tid = tid;
		return _hero;
	}
	#endregion
}
