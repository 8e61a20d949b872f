using UnityEngine;
using System.Collections.Generic;

public class EggShadow : MonoBehaviour {

	// Heroes treading one egg in the same frame get the one follower it made.
	private Dictionary<Transform, HeroController> _kept = new Dictionary<Transform, HeroController> ();

	private List<HeroController> heroList {
		get { return GameObject.FindGameObjectWithTag ("GameController").GetComponent<HeroSkill> ()._heroList; }
	}

	/// <summary>
	/// Turns a ghost egg (named by its ghost's tid) into a follower standing where it lay; idkeep is the
	/// keeper's tid (tid when none is given).
	/// </summary>
	public HeroController KeepGhost (Transform egg, Vector3 pos, int direction, string idkeep, string tid) {
		if (_kept.ContainsKey (egg))
			return _kept [egg];
		GameObject _go = Instantiate (Resources.Load<GameObject> ("Prefabs/Game/char/shadow"), new Vector3 (egg.position.x, pos.y), Quaternion.identity);
		HeroController _hero = _go.GetComponent<HeroController> ();
		_hero.tid = egg.name;
		_hero.isFriend = true;
		_hero.idkeep = idkeep == string.Empty ? tid : idkeep;
		_hero.direction = direction;
		_kept [egg] = _hero;
		Destroy (egg.gameObject);
		GameStatus.G_KEEP++;
		GameStatus.LIFE++;
		return _hero;
	}

	/// <summary>
	/// The lead has died: the first follower alive takes the lead (index 0), or null when none is left.
	/// </summary>
	public HeroController swapShadowToHero () {
		List<HeroController> _list = heroList;
		_list.RemoveAll (h => h == null || h.isDead);
		return _list.Count > 0 ? _list [0] : null;
	}

	/// <summary>
	/// A follower has died; when it was leading, the next one takes the lead.
	/// </summary>
	public void removeShadow (Transform shadow) {
		List<HeroController> _list = heroList;
		bool isLead = _list.Count > 0 && _list [0] != null && _list [0].transform == shadow;
		_list.RemoveAll (h => h == null || h.isDead || h.transform == shadow);
		if (isLead && _list.Count > 0)
			_list [0].walk ();
	}
}
