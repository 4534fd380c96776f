/*
 * Serializable pair of a SurvivalNodeEndActions value and an int ActionParameter.
 */
using UnityEngine;

[System.Serializable]
public class SurvivalNodeEndAction
{
    public SurvivalNodeEndActions Action;
    public int ActionParameter;
}
