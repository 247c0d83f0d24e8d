/*
 * Plain data record pairing effect and sound types with a start time.
 */
using UnityEngine;

public class GameSoundEffectInformation  {
    public int effectType;
    public int soundType;
    public float beginTime;
}
