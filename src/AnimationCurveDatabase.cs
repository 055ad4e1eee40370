/*
 * Holds an asset-menu-creatable list of AnimationCurves, each paired with a string ID, for use as
 * serialized data.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
[CreateAssetMenu(fileName = "AnimationCurveDatabase", menuName = "WelbeVel/AnimationCurveDatabase", order = 3)]
public class AnimationCurveDatabase : ScriptableObject
{
	public List<Curve> Curves = new List<Curve>();

	[System.Serializable]
	public class Curve
	{
		public string ID;
		public AnimationCurve Acurve;
	}
}
