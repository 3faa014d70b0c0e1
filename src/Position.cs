/*
 * Serializable pair of float coordinates that Unity can store as a field.
 */
using System;
using UnityEngine;

[Serializable]
public struct Position
{
	public float x;
	public float y;
}
