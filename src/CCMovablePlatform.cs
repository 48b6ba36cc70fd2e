/*
 * A platform that moves along a chain of CCTarget objects linked through moveTargetObject. Once
 * ready and activated, CCUpdate counts delay down, then moves toward the current target at speed,
 * limited by the direction setting. With autoMove it moves on by itself when it arrives and takes
 * that target's speed and delay. Without it, each TriggerImpl advances one target. A player
 * collision can activate it and start a fade that ends in DestroyPlatform, and objects that
 * collide with it are parented to it so they ride along.
 */
using UnityEngine;
using System.Collections;

public class CCMovablePlatform : CCObject {
	
    [CCMapProperty(true)]
    public string direction = "both";
    
    [CCMapProperty(true)]
    public bool noSound = false;
    
    [CCMapProperty(true)]
    public float speed = 1.0f;    
    
    [CCMapProperty(true)]
    public bool startByCollision = false;

    [CCMapProperty(true)]
    public bool activated = true;
    
    [CCMapProperty(true)]
    public float delay = 0;
    
    [CCMapProperty(true)]
    public float dissolve = 0;

    [CCMapProperty(true)]
    public bool autoMove = false;
    
    public float accelerate = 100;
    
    [HideInInspector]
    public float dissolveTimeTotal = 0;
    
    [HideInInspector]
    public float dissolveTime;
    
    [HideInInspector]
    public bool moving = false;
    public AudioClip startMovementSound;
    
    public override void SetupCompleted ()
    {
    	base.SetupCompleted ();
    }

    public override void CCUpdate() {
    	base.CCUpdate();
		if(ready && moveTargetObject != null && activated) {
			// Movement starts only once delay is below zero, so even a delay of 0 waits one frame;
			// 0.5 at 60 fps waits about 30 frames.
			if(delay < 0) {
				float step = speed * Time.deltaTime;
				Vector3 targetObjectPosition = moveTargetObject.transform.position;
	        	LockDirection(ref targetObjectPosition);
	        	Vector3 lastPosition = transform.position;
	        	
				transform.position = Vector3.MoveTowards(transform.position, targetObjectPosition, step);
		        
		        // A frame with no change in position while moving counts as a stop.
		        if(transform.position == lastPosition && moving) {
		        	SetStopMoving();
		        }
		        
		        float distanceToTarget = Vector3.Distance(transform.position, targetObjectPosition);
		        // An exact zero test works because MoveTowards lands exactly on the target.
		        if(distanceToTarget == 0 && autoMove) {
		        	// The cast throws InvalidCastException unless the current target is a
		        	// CCTarget.
		        	CCTarget target = (CCTarget)moveTargetObject;
		        	// Only positive values override, so a target with 0 keeps the platform's
		        	// current speed or delay.
		        	if(target.speed > 0) {
		        		speed = target.speed;
		        	}
		        	if(target.delay > 0) {
		        		delay = target.delay;
		        	}
		        	NextTargetObject();
		        }
	        } else {
	        	delay -= Time.deltaTime;
	        }
        }
    }

    /// <summary>
    /// "vertical" copies the platform's own x and "horizontal" copies its own y; any other value,
    /// such as "both", leaves the target free.
    /// </summary>
    void LockDirection (ref Vector3 targetObjectPosition) {
    	if(direction == "vertical") {
    		targetObjectPosition.x = transform.position.x;
    	}
    	if(direction == "horizontal") {
    		targetObjectPosition.y = transform.position.y;
    	}
    }
	
	void SetStopMoving() {
		moving = false;
	}

    public override void TriggerImpl ()
    {
    	// On an inactive platform, the first trigger only activates it; later triggers each
    	// advance one target.
    	if(!autoMove && activated) {
    		NextTargetObject();
    	}
    	activated = true;
    }
    
    public void NextTargetObject() {
    	SetStartMoving();
    	// When there is no next target, the platform stays on the current one, but the start sound
    	// still plays and moving is set until CCUpdate sees no motion.
    	CCTarget next = (CCTarget)moveTargetObject.moveTargetObject;
    	if(next != null) {
    		moveTargetObject = next;
		}
    }
    
    void SetStartMoving() {
    	moving = true;
    	if(!noSound) {
    		Play3dAudio(startMovementSound);
    	}
    }

    public void StartDissolve ()
    {
    	// dissolve is the fade time in seconds; 0 turns the fade off. iTween fades alpha to 0 and
    	// then calls DestroyPlatform on this object.
    	if(dissolve > 0) {
	    	Hashtable args = new Hashtable ();
	    	args.Add ("alpha", 0);
	    	args.Add ("time", dissolve);
	    	args.Add ("oncomplete", "DestroyPlatform");
	    	args.Add ("oncompletetarget", gameObject);
			iTween.FadeTo (gameObject, args);
		}
    }
    
    public void DestroyPlatform ()
    {
    	Debug.Log ("DestroyPlatform");
    	System.Collections.Generic.List<Transform> children = new System.Collections.Generic.List<Transform>();
		// Children are gathered first and detached afterward, because changing a parent during the
		// loop would alter the transform children being enumerated.
		foreach (Transform child in transform)
		{
			// Only Player-tagged children are detached so they survive; any other children are
			// destroyed with the platform.
			if (child.tag == "Player")
			{
				children.Add(child);
			}
		}
		foreach (Transform child in children)
		{
			child.parent = null;
		}
		Destroy (gameObject);
    }

    public override void OnCollisionEnterPlayer (CCPlayer player, Collision2D coll)
    {
    	if(startByCollision) {
    		activated = true;
    	}
    	// This runs on every player collision, whether or not startByCollision is set.
    	StartDissolve();
    }

    public override void OnCollisionEnterCCObject (CCObject obj, Collision2D coll)
    {
		// The collider becomes a child so it moves with the platform; OnCollisionExit2D detaches
		// any object that stops colliding.
		coll.transform.parent = transform;
    }

    public void OnCollisionExit2D (Collision2D coll)
    {
		base.OnCollisionExit2D(coll);
		coll.transform.parent = null;
    }
}
