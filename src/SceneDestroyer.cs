/*
 * Removes spawned objects once they leave this object's trigger collider, choosing what to remove
 * by the leaving collider's tag. Platform, scenery, enemy, trap and gap tags are destroyed after a
 * one-second delay, while EnemyBody, TrapBody and Collectable remove the collider's parent at once
 * so a multi-collider object goes as a whole; any other tag is left alone.
 */
using UnityEngine;

public class SceneDestroyer : MonoBehaviour // removes objects that have left the trigger collider of spawner on map, respective to there tagged type
{

    /// <summary>
    /// Unity calls this for each collider that exits this trigger; the leaving object is the one
    /// destroyed, not this one.
    /// </summary>
    void OnTriggerExit(Collider target)
    {
        switch (target.gameObject.tag)
        {
            case "Front1":
                // The one-second delay passed to Destroy keeps the object in the scene briefly
                // after it exits instead of removing it in the same frame.
                Destroy(target.gameObject, 1.0f);
                break;

            case "Middle1":
                Destroy(target.gameObject, 1.0f);
                break;

            case "Middle2":
                Destroy(target.gameObject, 1.0f);
                break;
            case "End1":
                Destroy(target.gameObject, 1.0f); // destroy oldest platform after a gap season
                break;
            case "Single1":
                Destroy(target.gameObject, 1.0f);
                break;
            case "Single2":
                Destroy(target.gameObject, 1.0f);
                break;
            case "Enemy":
                Destroy(target.gameObject, 1.0f);
                break;
            case "EnemyBody": // for multi colliders enemeies
                // A body collider with no parent is itself the whole object, so its own object is
                // removed instead.
                if(target.transform.parent != null)
                {
                    // No delay here, so the parent and all its children go at the end of this
                    // frame.
                    Destroy(target.transform.parent.gameObject);
                }else
                {
                    Destroy(target.gameObject);
                }             
                break;
            case "Trap":
                Destroy(target.gameObject, 1.0f);
                break;

            case "TrapBody": // for multi colilders traps
                if (target.transform.parent != null)
                {
                    Destroy(target.transform.parent.gameObject);
                }
                else
                {
                    Destroy(target.gameObject);
                }              
                break;
            case "Gap": // backup destroyer just in case
                Destroy(target.gameObject, 1.0f);
                break;
            case "Back1":
                Destroy(target.gameObject, 1.0f);
                break;
            case "Back2":
                Destroy(target.gameObject, 1.0f);
                break;
            case "Fore1":
                Destroy(target.gameObject, 1.0f);
                break;
            case "Collectable": // for multi colliders collectables objects
                if (target.transform.parent != null)
                {
                    Destroy(target.transform.parent.gameObject);
                }
                else
                {
                    Destroy(target.gameObject);
                }
                break;
        }
    }
}
