/*
 * Serializable record of a function name, a time, send options and four typed parameters.
 */
using System;
using UnityEngine;


[Serializable]
	public class AnimEvent  {

	public string	stringParam;
	public float	floatParam;
	public int		intParam;
	public UnityEngine.Object		objParam;
	public string	_function;
	public float	time;
	public SendMessageOptions messageOptions;
}
