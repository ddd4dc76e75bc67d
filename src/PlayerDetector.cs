/*
 * Sets the linked enemy animator's Alert trigger when an object tagged Player enters this trigger.
 */
using UnityEngine;

public class PlayerDetector : MonoBehaviour
{
    public Animator enemy;

    private void OnTriggerEnter(Collider target)
    {
        switch (target.gameObject.tag)
        {
            case "Player":
                // Aerial Enemy Attack
                enemy.SetTrigger("Alert");
                break;
        }
    }
}
