/*
 * Names player actions and death; PlayerController passes these to PlayMetaSFX.
 */
using UnityEngine;

public class Meta
{
    [System.Serializable]
    public enum MetaState
    {
        Running,
        Jumping,
        Melee,
        JumpAttack,
        Death,
        None
    }
}
