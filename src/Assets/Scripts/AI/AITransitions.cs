using UnityEngine;

/// <summary> Conditions checked by the ai to move between states </summary>
public static class Transition
{
 
    
    /// <summary> checks to see if a flare is on the dino path </summary>
    /// <param name="raptor"> the dino game object </param>
    public static bool FlareOnPath(GameObject raptor)
    {
        // True when any flare lies in the half-space ahead of the raptor, at any distance. An
        // empty list gives false.
        foreach(FlareItem h in raptor.GetComponent<EnemyVariables>().flares)
        {
            var targetDir = h.transform.position - raptor.transform.position;
            
            if(Vector3.Dot(raptor.transform.forward, targetDir) > 0.0f)
                return true;
        }
        
        return false;
    }


    public static bool FleshClose(GameObject raptor)
    {
        var flesh = raptor.GetComponent<EnemyVariables>().flesh;

        // Destroyed Unity objects compare equal to null. The list is rebuilt without them so the
        // count below reflects live flesh only.
        if(flesh.Count > 0)
        {
            var isNullFlesh = false;
            foreach(var f in flesh)
            {
                if(f == null)
                {
                    isNullFlesh = true;
                    break;
                }
            }

            // A new list replaces the old one instead of removing entries in place. It is built
            // only when a null was found, so normal calls don't allocate.
            if(isNullFlesh)
            {
                var newFleshList = new System.Collections.Generic.List<FleshItem>();
                
                foreach(var f in flesh)
                {
                    if(f != null)
                    {
                        newFleshList.Add(f);
                    }
                }

                raptor.GetComponent<EnemyVariables>().flesh = newFleshList;
            }
        }

        return raptor.GetComponent<EnemyVariables>().flesh.Count > 0;
    }
    
    
    /// <summary>checks to see if a the player is in attack range</summary>
    /// <param name="raptor"> the dino game object </param>
    public static bool PlayerInAttackRange(GameObject raptor) {return raptor.GetComponent<EnemyVariables>().playerInAttackRange;}
    
    
    /// <summary> checks to see if an enemy trigger zone was touched </summary>
    /// <param name="raptor"> the dino game object </param>
    /// <param name="mode"> the trigger enum to check against </param>
    public static bool EnemyTriggerZone(GameObject raptor, EnemyTrigger.TriggerModes mode)
    {
        // Matching triggers are removed after the loop, because removing during foreach would
        // throw. A trigger is used up by the first check that reports it.
        var enemyTriggers = raptor.GetComponent<EnemyVariables>().enemyTriggers;
        var isModeFound = false;
        var triggersToRemove = new System.Collections.Generic.List<EnemyTrigger>();
        
        //go through each enemy trigger
        foreach(EnemyTrigger e in enemyTriggers)
        {
            // Every matching trigger is removed, so several of the same mode collapse into a
            // single true.
            if(e.modeTrigger == mode)
            {
                triggersToRemove.Add(e);
                isModeFound = true;
            }
        }
        
        foreach(var t in triggersToRemove)
        {
            enemyTriggers.Remove(t);
        }
        
        return isModeFound;
    }
    
    
    /// <summary> check to see if damage is taken </summary>
    /// <param name="raptor"> the dino game object </param>
    public static bool DamageTaken(GameObject raptor) {return raptor.GetComponent<EnemyVariables>().damageTaken > 0;}
    
    
    /// <summary> checks to see if the raptor is dead </summary>
    /// <param name="raptor"> the dino game object </param>
    public static bool RaptorDead(GameObject raptor) {return raptor.GetComponent<EnemyVariables>().enemyCurrentHealth <= 0;}
    
    /// <summary> check to see if done pouncing </summary>
    public static bool RaptorDonePouncing(GameObject raptor) {return raptor.GetComponent<AiStateMachine>().pounceTime <= 0.0f;}
    

    
    /// <summary> checks to see if the raptor sees the player </summary>
    public static bool RaptorSeesPlayer(GameObject raptor)
    {

        // The Player lookup runs on every call and throws if nothing carries the tag.
        var playerGO       = GameObject.FindWithTag("Player");
        
        var scrEnemyVar = raptor.GetComponent<EnemyVariables>();
        
        var sceBehavior = raptor.GetComponent<PrototypeBehavior>();
        
        
        // Any eye that sees the player is enough. The first one returns true.
        foreach(GameObject aiEye in scrEnemyVar.aiEyes)
        {
            
            var distanceToPlayer = playerGO.transform.position - aiEye.transform.position;
            var directionOfRaptor = aiEye.transform.forward;
            // fovAngle is the full cone. A fovAngle of 90 allows 45 degrees each side of the eye's
            // forward.
            var halfFOVAngle       = sceBehavior.fovAngle / 2.0f;
                    

            //show angle lines if debug mode is on
            if (scrEnemyVar.debugLOS)
            {
                //draw the dino's direction vector
                Debug.DrawRay(aiEye.transform.position, aiEye.transform.forward * sceBehavior.lineOfSightTriggerDistance, Color.red);

                var leftDebugAngle = Quaternion.AngleAxis(halfFOVAngle, Vector3.up) * aiEye.transform.forward;
                var rightDebugAngle = Quaternion.AngleAxis(-halfFOVAngle, Vector3.up) * aiEye.transform.forward;

                Debug.DrawRay(aiEye.transform.position, leftDebugAngle * sceBehavior.lineOfSightTriggerDistance, Color.blue);
                Debug.DrawRay(aiEye.transform.position, rightDebugAngle * sceBehavior.lineOfSightTriggerDistance, Color.blue);
            }
            
            //is the player within line of sight distance
            if (distanceToPlayer.sqrMagnitude < Mathf.Pow(sceBehavior.lineOfSightTriggerDistance, 2.0f))
            {
                
                // Vector3.Angle is unsigned (0 to 180) and fully 3D, so height offsets count too.
                // The debug lines only show the horizontal spread.
                var angle = Vector3.Angle(directionOfRaptor, distanceToPlayer);
                //ray test check
                if (angle < halfFOVAngle 
                    && MathUtils.LinecastHitTestXZPlane(aiEye, playerGO, "Player", scrEnemyVar.aggroLayerMask))
                {
                    Debug.Log("Transition :: LineOfSight trigger saw player");
                    return true;
                }
            }
        }

        return false;
    }
    
    
    /// <summary>checks to see if the raptor smells the player</summary>
    /// <param name="raptor"> the dino game object </param>
    public static bool RaptorSmellsPlayer(GameObject raptor)
    {
        var playerGO       = GameObject.FindWithTag("Player");
        // Smell uses only 3D distance, ignoring facing and obstacles.
        var distanceToPlayer = playerGO.transform.position - raptor.transform.position;
        var sceBehavior    = raptor.GetComponent<PrototypeBehavior>();
        
        //is the player within smell distance
        if (distanceToPlayer.sqrMagnitude < Mathf.Pow(sceBehavior.smellTriggerDistance, 2.0f) )
        {
            Debug.Log("Transition :: Smell trigger is aware of player");
            return true;
        }

        
        return false;    
    }
    
    
    /// <summary>checks to see if the raptor heards the player</summary>
    /// <param name="raptor"> the dino game object </param>
    public static bool RaptorHearsPlayer(GameObject raptor)
    {
        
        
        
        // Hearing needs both range and noise: the player must be making sound or shooting.
        var playerGO         = GameObject.FindWithTag("Player");
        var playerScript     = playerGO.GetComponent<Player>();
        var distanceToPlayer = playerGO.transform.position - raptor.transform.position;
        var sceBehavior      = raptor.GetComponent<PrototypeBehavior>();
        
        //does player make sound or shooting and is near
        if (distanceToPlayer.sqrMagnitude < Mathf.Pow(sceBehavior.audialTriggerDistance, 2.0f) 
            && (playerScript.isMakingSound || playerScript.isShooting) )
        {
            Debug.Log("Transition :: Audial trigger heard player");
            return true;    
        }
        
        return false;    
    }
    
    
    /// <summary> Checks to see if the player is inside a safe zone </summary>
    public static bool PlayerInSafeZone()
    {
        // Throws if no object is tagged Player.
        return GameObject.FindWithTag("Player").GetComponent<Player>().inSafeZone;
    }
}
