/*
 * Animates a character sprite by swapping single frames. Each setter and Update call Show, which
 * picks the frame from the flags (dead over jump over walk) and loads it only when the frame name
 * changes.
 */
using UnityEngine;

// Frames Sprites/char/<tid>/<tid>_N: 0 idle, 1 and 2 walk (alternating), 3 jump, 4 dead.
public class SplitAnimation : MonoBehaviour {
	public float walkFrameTime = 0.15f;

	[SerializeField] private string _tid = string.Empty;
	private bool _walk, _jump, _dead;
	private SpriteRenderer _sr;
	private float timer;
	private int step;
	private string shown;

	void Awake () {
		_sr = GetComponent<SpriteRenderer> ();
		Show ();
	}

	#region Property
	public string tid {
		get { return _tid; }
		set { _tid = value; Show (); }
	}

	public bool Walk {
		get { return _walk; }
		set { _walk = value; Show (); }
	}

	public bool isJump {
		get { return _jump; }
		set { _jump = value; Show (); }
	}

	public bool isDead {
		get { return _dead; }
		set { _dead = value; Show (); }
	}
	#endregion

	void Update () {
		// Flips between walk frames 1 and 2 every walkFrameTime seconds; the timer only advances
		// while walking, on the ground and alive.
		if (_walk && !_jump && !_dead && (timer += Time.deltaTime) >= walkFrameTime) {
			timer = 0f;
			step = 1 - step;
			Show ();
		}
	}

	private void Show () {
		if (_sr == null || string.IsNullOrEmpty (_tid)) {
			return;
		}
		int frame = _dead ? 4 : _jump ? 3 : _walk ? 1 + step : 0;
		string name = _tid + "_" + frame;
		// A missing sprite is loaded again even when the name matches.
		if (name != shown || _sr.sprite == null) {
			shown = name;
			_sr.sprite = new SpriteCollection ("Sprites/char/" + _tid).GetSprite (name);
		}
	}
}
