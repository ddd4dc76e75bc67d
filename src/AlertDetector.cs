/*
 * Turns one of three warning UI objects on while a collider tagged Enemy, Trap or Gap overlaps
 * this trigger, and off again when it leaves; other tags are ignored.
 */
using UnityEngine;

public class AlertDetector : MonoBehaviour // Enables and disables the alert UI when the player enters a zone that has class assigned
{
    public GameObject enemyAlertUI;
    public GameObject trapAlertUI;
    public GameObject gapAlertUI;

    void OnTriggerEnter(Collider target)
    {
        switch(target.gameObject.tag)
        {
            case ("Enemy"):
                enemyAlertUI.SetActive(true);
                break;
            case ("Trap"):
                trapAlertUI.SetActive(true);
                break;
            case ("Gap"):
                gapAlertUI.SetActive(true);
                break;
        }
    }

    void OnTriggerExit(Collider target)
    {
        // Two overlapping colliders with the same tag share one UI object, so the first one to
        // leave hides the warning even if the other is still inside.
        switch (target.gameObject.tag)
        {
            case ("Enemy"):
                enemyAlertUI.SetActive(false);
                break;
            case ("Trap"):
                trapAlertUI.SetActive(false);
                break;
            case ("Gap"):
                gapAlertUI.SetActive(false);
                break;
        }
    }
}
