using UnityEngine;

/// <summary>
/// Pushes the enemy along its facing each physics step and turns it at ledges and walls; does
/// nothing while alwaysAttack is set.
/// </summary>
public class CCEnemyBehaviorPatrol : CCEnemyBehavior
{
    public Vector2[] groundRaycasts;                //Raycasts to find ground
    public Vector2[] obstacleRaycasts;              //Raycasts to check for obstacles
    public LayerMask whatIsGround;                  //Ground types
    public LayerMask whatIsObstacle;                //Obstacle types
    public bool isFlying;

    /*******************
    *  MAP PROPERTIES *
    *******************/
    [CCMapProperty(true)]
    public float walkSpeed = 3;                     //Walking speed
    [CCMapProperty(true)]
    public float walkAccelerate = 3000;             //Walking acceleration
    [CCMapProperty(true)]
    public bool canRun;                             //Enemy can switch to run speed when seeing player
    [CCMapProperty(true)]
    public float runSpeed = 8;                      //Running speed
    [CCMapProperty(true)]
    public float runAccelerate = 3000;              //Running acceleration

    
    /***********************
     *  END MAP PROPERTIES *
     ***********************/

   


    void OnDrawGizmos()
    {
        //Ground raycasts
        Gizmos.color = Color.yellow;
        DrawRaycasts(groundRaycasts);

        //Ground blocker raycasts
        Gizmos.color = Color.red;
        DrawRaycasts(obstacleRaycasts);
    }



    /************
     *  UPDATES *
     ************/
    public override void CCFixedUpdate()
    {
        base.CCFixedUpdate();
        
        
        // Turns are checked before moving, so this step's force already goes in the new direction.
        CheckRaycastLoop();

        if (enemy.alwaysAttack)
        {
            return;
        }


       // Moves only when out of attack range and not attacking; alwaysRun overrides both.
       if (enemy.alwaysRun || (!enemy.playerInAttackRange && !enemy.isAttacking))
        {
            if (canRun)
            {
                if (enemy.playerSpotted || enemy.alwaysRun)
                {
                    Run();
                }
                else
                {
                    Walk();
                }
            }
            else
            {
                Walk();
            }
        }
    }

    

    public void CheckRaycastLoop()
    {
        if (enemy.alwaysAttack)
        {
            return;
        }

        if ( enemy.alwaysRun || (!enemy.playerInAttackRange && !enemy.isAttacking))
        {
            //Check ground                                                                                  
            if (!CheckRaycasts(groundRaycasts, whatIsGround) && !isFlying)
            {
                //We fall faster than we move forward, so don't flip when falling through blocks.
                if (enemy.rigidbody2D.velocity.y > -5)
                {
                    enemy.Flip();
                }
            }

            //Check for walls
            if (CheckRaycasts(obstacleRaycasts, whatIsObstacle))
            {
                enemy.Flip();
            }
        }
    }

    /********
     *  AI  *
     ********/
    /// <summary>
    /// Move towards the last direction the enemy had
    /// </summary>
    public void Walk()
    {
        Rigidbody2D rb = rigidbody2D;
        float direction = (enemy.facingRight) ? 1 : -1;

        // Force is added only while under walkSpeed and speed is not clamped, so one step's push
        // can carry it past walkSpeed.
        if (rb.velocity.magnitude < walkSpeed)
        {
            if (direction == 1)
            {
                // Called from fixed update, so Time.deltaTime is the fixed timestep; e.g. 3000 *
                // 0.02 gives 60 per step.
                float impulseForce = walkAccelerate * Time.deltaTime;
                // Relative force, so x follows the body's local right axis.
                rb.AddRelativeForce(new Vector2(impulseForce, 0));
            }
            else
            {
                float impulseForce = 1 * -walkAccelerate * Time.deltaTime;
                rb.AddRelativeForce(new Vector2(impulseForce, 0));
            }
        }
    }

    /// <summary>
    /// Run in the same direction as the enemy had
    /// </summary>
    public void Run()
    {
        Rigidbody2D rb = rigidbody2D;

        int direction = (enemy.facingRight) ? 1 : -1;

        // Unlike Walk, force is always added and the speed is then clamped to runSpeed.
        Vector2 force = Vector2.right * runAccelerate * Time.deltaTime * direction;
        rb.AddRelativeForce(force);

        //Cap magnitude
        if (rb.velocity.magnitude > runSpeed)
            rb.velocity = rb.velocity.normalized * runSpeed;

    }

}
