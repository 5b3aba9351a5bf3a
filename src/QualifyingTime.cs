/*
 * Holds one qualifying result: a Name, a time and a speed, whether it is the player's, and whether
 * it was a red light, all set by the constructor and settable afterwards.
 */
using UnityEngine;
public class QualifyingTime
{
    public Name Name
    {
        get;
        set;
    }
    public float Time
    {
        get;
        set;
    }
    public float Speed
    {
        get;
        set;
    }
    public bool IsPlayer
    {
        get;
        set;
    }
    public bool RedLight
    {
        get;
        set;
    }
    public QualifyingTime(Name name, float time, float speed, bool isPlayer = false, bool redLight = false)
    {
        this.Name = name;
        this.Time = time;
        this.Speed = speed;
        this.IsPlayer = isPlayer;
        this.RedLight = redLight;
    }
}
