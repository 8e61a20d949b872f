using UnityEngine;
using System.Collections.Generic;

public class Dispatcher : MonoBehaviour {
	public static Dispatcher Instance;
	private List<System.Action> pending = new List<System.Action> ();

	void Awake () {
		Instance = this;
	}

	// Runs the action on this object's next Update (on the main thread).
	public void Invoke (System.Action action) {
		lock (pending) {
			pending.Add (action);
		}
	}

	void Update () {
		System.Action[] run;
		lock (pending) {
			run = pending.ToArray ();
			pending.Clear ();
		}
		foreach (System.Action a in run) {
			a ();
		}
	}
}
