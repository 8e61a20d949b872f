using UnityEngine;

public class BlStatus : MonoBehaviour {

	public bool isHit;
	public Animator _anim;
	public GameObject _auraPrefab;
	// Coin values (score, gold, diamond) and a warp's door (the hero's y at its exit).
	public int score, gold, diamond, door;

	/// <summary>
	/// Marks the brick trodden; First is true only for the first tread.
	/// </summary>
	public virtual Tuple<bool, GameObject> heroTread () {
		bool first = !isHit;
		isHit = true;
		if (_anim)
			_anim.SetBool ("isHit", true);
		return new Tuple<bool, GameObject> (first, gameObject);
	}
}
