using UnityEngine;

public class Powers
{
    [System.Serializable]
    public enum PowerType // simple emum array for easy power differntiation
    {
        Bubble,
        Gravity,
        Shock,
        EMP,
        None
    };
}
