/*
 * Lets a trap be switched off: TrapDeath deactivates the linked lazers object and disables the
 * BoxCollider that GetComponent expects on the trap itself. Trigger contacts are sorted by the
 * entering object's tag.
 */
using UnityEngine;

public class TrapController : MonoBehaviour {

    //--- Traps For Lasers To Observe ---\\
    public GameObject lazers;

    public void TrapDeath()
    {
        lazers.gameObject.SetActive(false);
        gameObject.GetComponent<BoxCollider>().enabled = false;
    }

    private void OnTriggerEnter (Collider trigger)
    {
        switch (trigger.gameObject.tag)
        {
            //--- Melee Collision ---\\
            case "Melee":
                {
                    break;
                }
        }
    }
}
