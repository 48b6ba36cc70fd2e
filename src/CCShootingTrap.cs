/*
 * Turret that fires pooled projectiles in one of four orientations. CCStart turns the trap to face
 * its orientation and schedules Shoot to run after firstShoot seconds and then every repeatTime
 * seconds. Shoot spawns a bullet from the pool at bulletSpawnPosition, pushes it the same way and
 * plays the sound.
 */
using UnityEngine;

public class CCShootingTrap : CCObject
{
    public CCObject shootingObject;
    [CCMapProperty(true)]
    public float firstShoot = 2F;
    [CCMapProperty(true)]
    public float repeatTime = 2F;
    [CCMapProperty(true)]
    public float speed = 1000.0f;
    [CCMapProperty(true)]
    public Orientation orientation;
    public Transform bulletSpawnPosition;
    public AudioClip shootSFX;
    private Quaternion bulletRotation;

    public override void CCStart()
    {
        base.CCStart();

        Vector3 shootingOrientationVector;
        // Change Shooting Rotation 
        switch (orientation)
        {
            case Orientation.DOWN:
                shootingOrientationVector = new Vector3(0, 0, 180);
                break;
            case Orientation.LEFT:
                shootingOrientationVector = new Vector3(0, 0, 90);
                break;
            case Orientation.RIGHT:
                shootingOrientationVector = new Vector3(0, 0, 270);
                break;
            default:
                shootingOrientationVector = new Vector3(0, 0, 0);
                break;
        }
        transform.rotation = Quaternion.Euler(shootingOrientationVector);
        // Bullets are turned 90 degrees further than the trap: RIGHT gives 270 + 90 = 360, which
        // is no rotation.
        bulletRotation = Quaternion.Euler(shootingOrientationVector + new Vector3(0, 0, 90));

        // Shoot is scheduled by its name, so renaming the method stops the trap from firing.
        InvokeRepeating("Shoot", firstShoot, repeatTime);
    }


    void Shoot()
    {
        Vector2 forceVector = new Vector2();
        CCObject bullet = poolManager.Spawn(shootingObject, bulletSpawnPosition.position, bulletRotation) as CCObject;
        // Range is set on every shot and overrides whatever value the bullet held.
        bullet.GetComponent<CCBullet>().range = 100;
        // Vertical shots keep gravity 1 and sideways shots get gravity 0, so only sideways bullets
        // fly straight; speed is used as the raw force.
        switch (orientation)
        {
            case Orientation.DOWN:
                forceVector.y = -speed;
                bullet.GetComponent<Rigidbody2D>().gravityScale = 1;
                break;
            case Orientation.LEFT:
                forceVector.x = -speed;
                bullet.GetComponent<Rigidbody2D>().gravityScale = 0;
                break;
            case Orientation.RIGHT:
                forceVector.x = speed;
                bullet.GetComponent<Rigidbody2D>().gravityScale = 0;
                break;
            default:
                forceVector.y = speed;
                bullet.GetComponent<Rigidbody2D>().gravityScale = 1;
                break;
        }
        Play3dAudio(shootSFX);
        if (bullet.rigidbody2D != null)
        {
            bullet.rigidbody2D.AddForce(forceVector);
        }
    }

    public enum Orientation { TOP, DOWN, LEFT, RIGHT };
}
