using UnityEngine;

public class CCTeleport : CCObject
{
    public AudioClip teleportSFX;
    public ParticleSystem teleportParticle;

    public override void OnTriggerEnterCCObject(CCObject obj, Collider2D other)
    {
        base.OnTriggerEnterCCObject(obj, other);
        CCObject target = null;
        // Uses the first non-null entry in targetObjects as the destination.
        foreach (string key in targetObjects.Keys)
        {
            target = targetObjects[key];
            if (target!=null)
            break;
        }
        poolManager.Spawn(teleportParticle, target.position, Quaternion.identity, target.transform);
        Play3dAudio(teleportSFX);

        // A player entering in deathmatch mode moves every player in playerList to the target;
        // anything else moves only the object that entered.
        if (obj.GetComponent<CCPlayer>()!=null && CCGameManager.GetInstance().gameMode == CCGameManager.GameMode.DEATHMATCH)
        {
            CCGameManager.GetInstance().playerList.ForEach(player => player.transform.position = target.transform.position);
        }
        else
            obj.transform.position = target.transform.position;
    }
}
