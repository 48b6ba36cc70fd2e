/*
 * Models a damageable enemy that takes hits, flashes and may turn around, and that dies with
 * particles, loot and sound. SetupCompleted loads the loot prefab once map properties are applied,
 * and CCUpdate copies the spotting and attack flags into the animator. Hit lowers lives and calls
 * CCDestroy at zero, and OnCCDestroy drops the loot and plays a death clip. Touching the player
 * deals damage and a knockback force mirrored to the enemy's facing.
 */
using UnityEngine;

public class CCEnemy : CCObject
{
    public Color flashColor;

    [HideInInspector]
    public bool playerSpotted;                          //Player is in spot range
    [HideInInspector]
    public bool playerInAttackRange;                    //Player is in attack range
    [HideInInspector]
    public bool isAttacking;                            //Is in attack animation

    public AudioClip[] hurtSFX;
    public AudioClip[] deathSFX;
    public ParticleSystem[] deathParticle;

    GameObject lootObject;                              //Object spawned when killed

    /*******************
     *  MAP PROPERTIES *
     *******************/
    [CCMapProperty(true)]
    public bool turnOnHit = true;                       //Enemy turns around when hit
    [CCMapProperty(true)]
    public float lives = 1;                             //Amount of hits the enemy can survive
    [CCMapProperty(true)]
    public float damage = 1;                            //Damage to player
    [CCMapProperty(true)]
    public Vector2 force = new Vector2(100,100);           //Force when colliding into player
    [CCMapProperty(true)]
    public bool attackPlayer;                           //Attack player when in range
    [CCMapProperty(true)]
    public bool alwaysAttack;                           //Always attack the player
    [CCMapProperty(true)]
    public bool alwaysRun;                              //Enemy is always running even if it doesn't see the player
    [CCMapProperty(true)]
    public string loot;                                 //Object spawned when killed

    /***********************
     *  END MAP PROPERTIES *
     ***********************/

    public bool invulnerable;

    /// <summary>
    /// These hold the last values sent to the animator, so SetBool runs only when a flag changes.
    /// They start false, so a flag is first written once it becomes true.
    /// </summary>
    bool _playerInAttackRange;                          //Holds animator value
    bool _playerSpotted;                                //Holds animator value
    bool _alwaysRun;                                    //Holds animator value

    public override void SetupCompleted()
    {
        base.SetupCompleted();

        if (!facingRight)
        {
            DoFlip();
        }

        // An empty or one-character name falls back to the default, so "" becomes "CoinBulk".
        if (loot.Length <= 1)
        {
            loot = "CoinBulk";
        }

        // The cast yields null for a missing or non-GameObject resource, and DropLoot then spawns
        // nothing.
        lootObject = Resources.Load(loot) as GameObject;

        if (lootObject == null)
        {
            Debug.Log("!CCEnemy Warning could not load loot:" + loot);
        }
    }

    public override void CCStart()
    {
        base.CCStart();
    }

    void OnBecameInvisible()
    {
    }

    void OnBecameVisible()
    {
    }


    public override void CCUpdate()
    {
        base.CCUpdate();

        //Sync animation values just in time
        if (alwaysAttack)
        {
            // With alwaysAttack on, the attack-range bool is forced true and the mirror field is
            // bypassed.
            if (!animator.GetBool("PlayerInAttackRange"))
            {
                animator.SetBool("PlayerInAttackRange", true);
            }
        }
        else
        {
            if (attackPlayer)
            {
                // Without attackPlayer, this method never changes the animator's attack-range
                // bool.
                if (_playerInAttackRange != playerInAttackRange)
                {
                    animator.SetBool("PlayerInAttackRange", playerInAttackRange);
                    _playerInAttackRange = playerInAttackRange;
                }
            }
        }

        if (_playerSpotted != playerSpotted)
        {
            animator.SetBool("PlayerSpotted", playerSpotted);
            _playerSpotted = playerSpotted;
        }

        if (_alwaysRun != alwaysRun)
        {
            animator.SetBool("AlwaysRun", alwaysRun);
            _alwaysRun = alwaysRun;
        }


    }

    public override void Hit(float damage, bool facingRight, GameObject offender)
    {
        // Invulnerable enemies and zero or negative damage get no flash, life loss or sound.
        if (!invulnerable && damage > 0)
        {
            CCEnemySpine spine = GetComponent<CCEnemySpine>();

            if (spine)
            {
                spine.FlashToColor(flashColor);

                // Invoke finds the method by its name string, so renaming ResetColor breaks the
                // flash reset.
                Invoke("ResetColor", 0.5f);
            }

            lives -= damage;

            // The parameter is the attacker's facing. If it matches this enemy's facing, the
            // attacker stands behind it, so it turns after 0.1 s.
            if (turnOnHit && facingRight == this.facingRight)
            {
                Invoke("Flip", 0.1f);
            }

            // With lives 1 and damage 1, lives reaches 0 and the enemy dies. The return skips the
            // hurt sound.
            if (lives <= 0)
            {
                statsManager.PlayerKillEnemy();

                //Instantiate particle and destroy
                if (deathParticle.Length > 0)
                {
                    // Random.Range with ints excludes the upper bound, so the index always falls
                    // within the array.
                    int x = Random.Range(0, deathParticle.Length);

                    if (deathParticle[x] != null)
                    {
                        poolManager.Spawn(deathParticle[x], transform.position, Quaternion.identity);
                    }
                }

                CCDestroy();
                return;
            }

            if (hurtSFX.Length > 0)
            {
                int i = Random.Range(0, hurtSFX.Length);

                Play3dAudio(hurtSFX[i]);
            }
        }
    }

    //Flash reset
    public void ResetColor()
    {
        CCEnemySpine spine = GetComponent<CCEnemySpine>();

        if (spine)
        {
            spine.ResetColor();
        }
    }

    public override void OnCCDestroy()
    {
        // Loot drops before the death clip is picked and played.
        DropLoot();
        
        if (deathSFX.Length > 0)
        {
            int i = Random.Range(0, deathSFX.Length);

            Play3dAudio(deathSFX[i]);
        }
    }

    public void DropLoot()
    {
        if (lootObject)
        {
            Vector3 spawnPos = transform.position;
            // Loot spawns one unit above the enemy's position.
            spawnPos += Vector3.up;

            // Add in new loot
            Instantiate(lootObject, spawnPos, Quaternion.identity);
        }
    }

    /// <summary>
    /// Returns true for every field name, whatever the field.
    /// </summary>
    public override bool IgnoreMapPropertyWarnings(string field)
    {
        return true;
    }

    public override void OnCollisionEnterPlayer(CCPlayer player, Collision2D coll)
    {
        Vector2 forceLocal = force;

        // The knockback is mirrored for left-facing enemies, so the default (100,100) becomes
        // (-100,100).
        if (!facingRight) forceLocal.x *= -1;

        // Only the first contact point is passed as the hit location.
        player.Hit(damage, forceLocal, coll.contacts[0].point, gameObject);
    }

    public void StartAttacking()
    {
        animator.SetBool("IsAttacking", true);
        isAttacking = true;
    }

    public void EndAttacking()
    {
        animator.SetBool("IsAttacking", false);
        isAttacking = false;
    }
}
