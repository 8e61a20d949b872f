/*
 * Moves the shown level and percent toward the target set by Exp, by speed times the frame time on
 * each Update. Each level passed on the way fills to 100%, restarts at 0% and raises LEVELUP.
 */
using UnityEngine;
using UnityEngine.UI;

public class EXPBar : MonoBehaviour {
	[SerializeField] private Text _t_lvl;
	[SerializeField] private Text _t_percent;

	public delegate void update ();
	public event update LEVELUP;

	private int level, toLevel;
	private float percent, toPercent;
	private bool isMoving;
	// Share of a level filled per second while moving.
	public float speed = 2f;

	#region Property
	public int Level {
		get { return level; }
		set {
			level = value;
			_t_lvl.text = value.ToString ();
		}
	}

	public float Percent {
		get { return percent; }
		set {
			percent = value;
			_t_percent.text = Mathf.RoundToInt (value * 100f) + "%";
		}
	}
	#endregion

	public void Exp (int lvl, float percent) {
		toLevel = lvl;
		toPercent = Mathf.Clamp01 (percent);
		isMoving = true;
	}

	void Update () {
		if (!isMoving) {
			return;
		}
		float step = speed * Time.deltaTime;
		if (level < toLevel) {
			if (percent + step < 1f) {
				Percent = percent + step;
			} else {
				Level = level + 1;
				Percent = 0f;
				if (LEVELUP != null) {
					LEVELUP ();
				}
			}
		} else {
			Level = toLevel;
			// For example, speed 2 with frames of 0.02 gives steps of 0.04: going from 0.50 toward
			// 0.32 it shows 0.46, 0.42, 0.38 and 0.34, then snaps to 0.32.
			Percent = Mathf.Abs (toPercent - percent) <= step ? toPercent : percent + Mathf.Sign (toPercent - percent) * step;
			isMoving = percent != toPercent;
		}
	}
}
