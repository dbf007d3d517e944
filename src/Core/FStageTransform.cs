using System;
using Random = UnityEngine.Random;

using UnityEngine;



/// This is a struct for storing the components of a stage transform
public struct FStageTransform
{
	/// <summary>
	/// As a struct, assignment copies all three fields; changing a copy leaves the original
	/// untouched.
	/// </summary>
	public Vector3 position;
	public Quaternion rotation;
	public Vector3 localScale;
}
