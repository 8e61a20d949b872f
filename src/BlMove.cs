/*
 * Each physics step eases the object along x toward posiX, then snaps it to (posiX, posiY), zeroes
 * speed and raises FINISHED; setting move starts or stops this and toggles child brick animators.
 */
using UnityEngine;

public class BlMove : MonoBehaviour {

    public delegate void finish(BlMove bl);
    public event finish FINISHED = delegate { };

    public int prefix = -1;
    public int id;
	public float speed = 0.0f;
	public float posiX = 0.0f;
	public float posiY = 0.0f;

	public bool finished = false;
	public bool isMove = false;

    private Vector3 tempTransfrom;
    private Vector3 _currentVelocity;

		void FixedUpdate () 
	    {
		if(!finished && isMove)
		{   
			// prefix -1 moves left and 1 right; y never changes here and is compared exactly, so a
			// posiY unequal to the current y never finishes.
			if(prefix == -1 && transform.position.x <= posiX && transform.position.y == posiY) finished = true;
			if(prefix == 1 && transform.position.x >= posiX && transform.position.y == posiY) finished = true;

			if(finished)
			{
				speed = 0;
				transform.position = new Vector3(posiX,posiY);
                FINISHED(this);
			}
			else{
				tempTransfrom = transform.position;
				tempTransfrom.x += speed * prefix;
				// SmoothDamp eases toward a point speed units ahead, with a one-second smoothing
				// time.
				Vector3 newPos = Vector3.SmoothDamp(transform.position,tempTransfrom, ref _currentVelocity, 1f); 
				transform.position = newPos;
				}
				
	    }
	}

	public bool move
	{
        set
        {
			isMove = value;

			Animator[] anims = transform.GetComponentsInChildren<Animator>();

			foreach(Animator a in anims)
			{
				if(a.name == "brick") a.SetBool("isMove",isMove);
			}
        }

        get { return isMove; }
    }


}
