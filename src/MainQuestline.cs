/*
 * Defines per-quest settings for the main questline and an asset that holds them, plus text
 * lookups keyed by MainQuestID. Titles and descriptions come from I2 localization, under keys
 * built from the enum name. Log lines and enemy names come from fixed English switch tables
 * instead. Any ID without a case, None included, yields an empty string.
 */
using UnityEngine;

[System.Serializable]
public class MainQuestProperties
{
    public MainQuestID ID;
    public int LevelRequired;
    public ShipType Enemy;
    public LocationID MissionLocation;
    public int Reward;
    public int Experience;
}

[System.Serializable]
[CreateAssetMenu(fileName = "MainQuestline", menuName = ("Warships/MainQuestline"), order = 1)]
public class MainQuestline : ScriptableObject
{
    public MainQuestProperties[] MainQuestLineProperties;

    public string GetQuestTitle(MainQuestID ID)
    {
        // The key is "Quests/" plus the enum name plus "_Title", so MainQuest3 looks up
        // "Quests/MainQuest3_Title"; the description lookup below builds its key the same way with
        // "_Description".
        return I2.Loc.ScriptLocalization.Get("Quests/" + ID.ToString() + "_Title");
    }

    public string GetQuestDescription(MainQuestID ID)
    {
        return I2.Loc.ScriptLocalization.Get("Quests/" + ID.ToString() + "_Description");
    }

    public string GetLogDescription(MainQuestID ID)
    {
        // Starts empty, so None and any value not listed return string.Empty rather than null.
        string returnstring = string.Empty;

        // Unlike the title and description lookups, these strings are not localized.
        switch (ID)
        {
            case MainQuestID.None:
                break;
            case MainQuestID.MainQuest1:
                returnstring = "Fight the Attackers.";
                break;
            case MainQuestID.MainQuest2:
                returnstring = "Show your Strength.";
                break;
            case MainQuestID.MainQuest3:
                returnstring = "Protect the Shores.";
                break;
            case MainQuestID.MainQuest4:
                returnstring = "Kill the Bounty Hunters.";
                break;
            case MainQuestID.MainQuest5:
                returnstring = "Send a Message.";
                break;
            case MainQuestID.MainQuest6:
                returnstring = "Teach them a Lesson.";
                break;
            case MainQuestID.MainQuest7:
                returnstring = "Plunder the Merchants!";
                break;
            case MainQuestID.MainQuest8:
                returnstring = "Defend your Territory.";
                break;
            case MainQuestID.MainQuest9:
                returnstring = "Stop the Incursion.";
                break;
            case MainQuestID.MainQuest10:
                returnstring = "Last Stand.";
                break;
            default:
                break;
        }

        return returnstring;
    }

    public string GetEnemyName(MainQuestID ID)
    {
        // Uses the same empty default as the log text; each MainQuest case returns one fixed enemy
        // name.
        string returnstring = string.Empty;

        // Covers the same MainQuest1 to MainQuest10 cases as GetLogDescription, so both lookups
        // fail alike for any other value.
        switch (ID)
        {
            case MainQuestID.None:
                break;
            case MainQuestID.MainQuest1:
                returnstring = "Commander Fairbanks";
                break;
            case MainQuestID.MainQuest2:
                returnstring = "Captain James One-Eye";
                break;
            case MainQuestID.MainQuest3:
                returnstring = "Scout-Sergeant Van Aarden";
                break;
            case MainQuestID.MainQuest4:
                returnstring = "Captain Longbeard";
                break;
            case MainQuestID.MainQuest5:
                returnstring = "Admiral Wheatley";
                break;
            case MainQuestID.MainQuest6:
                returnstring = "Bounty Hunter";
                break;
            case MainQuestID.MainQuest7:
                returnstring = "Merchant Frigate";
                break;
            case MainQuestID.MainQuest8:
                returnstring = "Captain Ravenheart";
                break;
            case MainQuestID.MainQuest9:
                returnstring = "High Commander Carlos";
                break;
            case MainQuestID.MainQuest10:
                returnstring = "Admiral Moreau";
                break;
            default:
                break;
        }

        return returnstring;
    }
}
