/*
 * Builds a swinging chain at start: a row of link prefabs, each hinged below the last, ending in a
 * hanging object that is then kicked sideways. Each new piece is placed under whatever LastLink
 * returns at that moment and hinged to its body, so the links must exist before the hanging object
 * is made. CCUpdate pushes the object sideways in step with its own horizontal speed.
 */
using UnityEngine;
using System.Collections.Generic;

public class CCHangingObject : CCObject
{
	[CCMapProperty(true)]
	public int length = 5;
	public GameObject linkPrefab;
	public GameObject hangingObjectPrefab;
	public float anchorHeight = 0.6f;
	[CCMapProperty(true)]
	public float pendulumVelocity;
	[CCMapProperty(true)]
	public float startVelocity;

	private List<GameObject> links;
	private GameObject hangingObject;

	private Rigidbody2D LastRigidBody2D
	{
		get { return LastLink.rigidbody2D; }
	}

	private GameObject LastLink
	{
		// With no links (length zero or less), this falls back to the object itself, so the
		// hanging object hinges straight to it.
		get { return links != null && links.Count > 0 ? links [links.Count-1] : gameObject; }
	}

	void Start ()
	{
		base.Start ();
		buildLinks();
		createHangingObject();
		// The kick grows with chain length: startVelocity 10 and length 5 give a force of 60.
		hangingObject.rigidbody2D.AddForce(new Vector2(startVelocity*(length+1), 0f));
	}

	void buildLinks(){
		if (length>20){
			Debug.Log("HangingObject was longer than 20! Was trimmed due to stability issues with chains longer than 20.");
			length = 20;
		}
		for (int i = 0; i < length; i ++){
			if (i==0){
				createFirstLink();
			}
			else{	
				createLink();}
		}
	}

	GameObject createFirstLink(){
		links = new List<GameObject>();
		return createLink(rigidbody2D);
	}

	GameObject createLink(Rigidbody2D parent){
		GameObject chain = createChild(linkPrefab);
		chain.GetComponent<HingeJoint2D>().connectedBody = parent;
		links.Add(chain);
		return chain;
	}

	GameObject createLink(){
		return createLink(LastRigidBody2D);
	}

	GameObject createHangingObject(){
		hangingObject = createChild (hangingObjectPrefab);
		HingeJoint2D hinge = hangingObject.AddComponent<HingeJoint2D>();
		hinge.anchor = new Vector2(0, anchorHeight);
		hinge.connectedBody = LastRigidBody2D;
		return hangingObject;
	}

	GameObject createChild(GameObject prefab){
		GameObject chain = Instantiate(prefab, getNewPrefabPosition(prefab), transform.rotation) as GameObject;
		chain.transform.SetParent(transform);
		chain.rigidbody2D.isKinematic = false;
		return chain;
	}

	Vector3 getNewPrefabPosition(GameObject prefab){
		float newYPos;
		if(prefab.GetComponent<BoxCollider2D>()!=null) {
			// Steps down by the prefab's collider height: a last link at y 3 and a size.y of 0.5
			// put the new piece at 2.5.
			newYPos = LastLink.transform.position.y - prefab.GetComponent<BoxCollider2D>().size.y;
		} else {
			newYPos = LastLink.transform.position.y;
		}
		return new Vector3(LastLink.transform.position.x, newYPos, LastLink.transform.position.z);
	}

	void CCUpdate(){
		// The force along x scales with the current sideways speed, so a positive pendulumVelocity
		// feeds the swing and a negative one works against it.
		Vector2 pendulumValocityVector = new Vector2(hangingObject.rigidbody2D.GetRelativePointVelocity(Vector2.zero).x*pendulumVelocity,0);
		hangingObject.rigidbody2D.AddForce(pendulumValocityVector);
	}
}
