/*
 * Bursts into eight pooled coins at its own position when it starts, throwing each one upward. The
 * coins alternate left and right, and each is set to collect itself after a staggered delay.
 */
using UnityEngine;

public class CCCoinBulk : CCObject {
	
	public CCCoin coin;
	
	public override void CCStart ()
	{
		base.CCStart ();
		destroyOnLeaveCamera = false;
		int amount = 8;
		for(int i = 0;i < amount;++i) {
			
			CCObject cc = poolManager.Spawn(coin, transform.position, Quaternion.identity) as CCObject;
			if(cc) {
				Rigidbody2D rigidbody = cc.GetComponent<Rigidbody2D>();
				if(rigidbody) {
					float forceX = Random.Range(100, 200);
					float forceY = Random.Range(500, 800);
					// Even indices are thrown to the left.
					if(i % 2 == 0) {
						forceX *= -1;
					}
					rigidbody.isKinematic = false;
					rigidbody.AddForce(new Vector2(forceX, forceY));
					// The delays run 0.5, 0.6 … 1.2 s, so the coins fly to the counter one after
					// another.
					cc.GetComponent<CCCoin>().CollectWithDelay(0.5f + i * 0.1f);
				}
			}
		}
	}
	
}
