/*
 * Asset that groups water wave settings. Each setting is a Vector4, so it carries four components
 * per wave parameter.
 */
using UnityEngine;

[System.Serializable, CreateAssetMenu(fileName = "WorldInfo", menuName = "Warships/WorldInfo", order = 1)]
public class WorldInfo : ScriptableObject
{
    [Header("Water Wave Settings")]
    public Vector4 PerVertexDisplacement;
    public Vector4 WaveAmplitude;
    public Vector4 WaveFrequency;
    public Vector4 WaveSteepness;
    public Vector4 WaveSpeed;
    public Vector4 WaveDirectionAB;
    public Vector4 WaveDirectionCD;

    public Vector4 Wavescale;
}
