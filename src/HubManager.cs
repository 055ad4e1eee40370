/*
 * Sets up the port scene. It keeps a single instance and clears the saved map position, rotation
 * and LocationSet flag. It records that the hub should be reloaded on resume, tags in-app
 * purchases as made from the hub, and at Start broadcasts each building's level through HubEvents.
 */
using UnityEngine;

public class HubManager : MonoBehaviour
{
    public static HubManager Instance;
    public WelbeVel.Hub.MenuBaseData[] buildings;
    public GameObject MainQuestAcceptButton;

    public AnimationCurve TestCurve;

    private void Awake()
    {
        // When a second instance appears it destroys itself and returns early, so the player-data
        // reset and the resume flag are only set by the first one.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            Instance = this;
        }
        PlayerData.MapLocation = new Vector3(0, 0.0f, 0);
        PlayerData.MapRotation = new Vector3(0, 0.0f, 0);
        PlayerData.LocationSet.Property = false;

        // Saveing points for "Resume Game"
        SecurePlayerPrefs.SetInt("LoadHub", 1);
    }

    private void OnEnable()
    {
        AnalyticsFacilitator.IAPLocation = "Hub";
    }

    private void OnDisable()
    {
    }

    private void Start()
    {
        SetBuildings();
    }

    /// <summary>
    /// The array index is cast straight to BuildingType, so the buildings array in the inspector
    /// must follow the enum order.
    /// </summary>
    public void SetBuildings()
    {
        int maxBuildings = buildings.Length;
       
        for (int i = 0; i < maxBuildings; i++)
        {
            HubEvents.BuildingUpdated((BuildingType)i, buildings[i].GetLevel());
        }
    }

    public void SetMainQuest()
    {
    }

    // Used for button 
    public void TESTLoadTutorial()
    {
        // Resets the tutorial progress to its first step before loading the tutorial map.
        PlayerPrefs.SetInt("TutorialIndex", 0);
        LoadInScenes.Instance.LoadMissionMapTutorial();
    }
}
