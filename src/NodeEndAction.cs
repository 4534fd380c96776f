/*
 * Serializable pair of a NodeEndActions value and an int Parameter.
 */
using UnityEngine;

[System.Serializable]
public class NodeEndAction
{
    public NodeEndActions Action;
    public int Parameter;
}
