// Stand-in for the ScriptAttributes attribute (from the SDK's Unity package): marks a script that comes
// with a prefab.
using System;

[AttributeUsage(AttributeTargets.Class)]
public class ScriptAttributes : Attribute
{
	public bool HasPrefab { get; set; }
}
