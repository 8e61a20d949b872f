/*
 * On start, shows frame tid + "_0" from the sprite collection loaded at "Sprites/char/" + tid.
 */
using UnityEngine;

public class BlHeroWarp : MonoBehaviour {

    [SerializeField]
    SpriteRenderer _im;

	public string tid = "n001";
	// Use this for initialization
	void Start () {

        SpriteCollection sp = new SpriteCollection("Sprites/char/" + tid);
        _im.sprite = sp.GetSprite(tid+"_0");


    }

}
