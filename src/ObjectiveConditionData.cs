/*
 * Serializable inspector record holding the settings for one objective condition, chosen by
 * ConditionType. Fields such as Destructibles, RequiredTargets and GroupRequiredTargets line up
 * with the DestroyTargetsCondition constructor parameters.
 */
using UnityEngine;
using WelbeVel.Tutorial;

[System.Serializable]
public class ObjectiveConditionData
{
    [SerializeField]
    public ConditionType ConditionType;
    public MissionDestructibles[] Destructibles;
    public uint RequiredTargets;
    public uint[] GroupRequiredTargets;
    public bool UseSeperateRequiredTargets;
    public Transform Destination;
    public float TimeLimit;
    public bool SuccessOnZero;
    public string SpawnerTag;
    public int GlobalIndex;
    public GameObject[] EnableGameObjects;
    public string ObjectiveDescriptionKey;
    public string SendMessageString;
    public TutorialChapter Narrative;
}
