/*
 * Serializable pair of a Stats selector and a float Value.
 */
using UnityEngine;

[System.Serializable]
public class ItemEffect
{
    public Stats Stat;
    public float Value;
}
