/*
 * Treasure screen. On enable it raises MissionMapEvents.OpenMenu, subscribes to every
 * TreasureButton, marks each button as collected, map or locked from the account, and selects the
 * first button. Disabling reverses the subscriptions and raises CloseMenu. Selecting a button
 * fills one of three pages, and a language change repeats the last selection so its localised text
 * is fetched again.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using WelbeVel;

public class TreasureInfoUI : MonoBehaviour
{
	[SerializeField]
	private Image mapImage;
	[SerializeField]
	private Text treasureTitle;
	[SerializeField]
	private Text treasureDescription;
	[SerializeField]
	private Text treasureRewardDescription;

	[SerializeField]
	private GameObject TreasurePage;
	[SerializeField]
	private GameObject MapPage;
	[SerializeField]
	private GameObject LockedPage;

	[SerializeField]
	private TreasureButton[] treasureButtons;
	[SerializeField]
	private TreasureSpin treasureSpin;

	/// <summary>
	/// Kept so that a language change can redraw the same selection.
	/// </summary>
	private TreasureButton lastTreasureButton;

	#region Unity Functions
	private void Awake()
	{
		EventManager.OnLanguageChanged += EventManager_OnLanguageChanged;
	}

	private void OnDestroy()
	{
		EventManager.OnLanguageChanged -= EventManager_OnLanguageChanged;
	}

	private void OnEnable()
	{
		MissionMap.MissionMapEvents.OpenMenu();

		for (int i = 0; i < treasureButtons.Length; i++)
		{
			// Both clicks go to the same handler, because SetSelectedTreasure picks the page from
			// account state rather than from which button was pressed.
			treasureButtons[i].OnLockedClick += SetSelectedTreasure;
			treasureButtons[i].OnTreasureClick += SetSelectedTreasure;
		}

		SetTreasureButtons();

		if(treasureButtons.Length > 0 && treasureButtons[0] != null)
		{
			// The first button is selected by default each time the screen is enabled.
			SetSelectedTreasure(treasureButtons[0]);
		}
	}
	private void OnDisable()
	{
		for (int i = 0; i < treasureButtons.Length; i++)
		{
			treasureButtons[i].OnLockedClick -= SetSelectedTreasure;
			treasureButtons[i].OnTreasureClick -= SetSelectedTreasure;
		}

		MissionMap.MissionMapEvents.CloseMenu();
	}
	#endregion Unity Functions

	#region Auxiliary Functions
	private void SetTreasureButtons()
	{
		for (int i = 0; i < treasureButtons.Length; i++)
		{
			treasureButtons[i].SelectedImage.SetActive(false);

			// Collected treasures are checked before active maps, so a treasure in both lists
			// shows its reward sprite.
			if (Account.Instance.CollectedTreasures.Property.FindIndex(x => x == treasureButtons[i].TreasureID) != -1)
			{
				Database.TreasureQuest treasureQuest = Database.Instance.GetTreasureQuest(treasureButtons[i].TreasureID);
				treasureButtons[i].TreasureImage.sprite = treasureQuest.TreasureData.RewardSprite;
				treasureButtons[i].MapButton.gameObject.SetActive(true);
				treasureButtons[i].LockedButton.gameObject.SetActive(false);
				treasureButtons[i].TreasureFoundIcon.SetActive(true);
			}
			else if(Account.Instance.ActiveTreasureMaps.Property.FindIndex(x => x == treasureButtons[i].TreasureID) != -1)
			{
				Database.TreasureQuest treasureQuest = Database.Instance.GetTreasureQuest(treasureButtons[i].TreasureID);
				treasureButtons[i].TreasureImage.sprite = treasureQuest.TreasureData.MapSprite;
				treasureButtons[i].MapButton.gameObject.SetActive(true);
				treasureButtons[i].LockedButton.gameObject.SetActive(false);
				treasureButtons[i].TreasureFoundIcon.SetActive(false);
			}
			else
			{
				// The locked branch leaves TreasureImage's sprite unchanged.
				treasureButtons[i].MapButton.gameObject.SetActive(false);
				treasureButtons[i].LockedButton.gameObject.SetActive(true);
				treasureButtons[i].TreasureFoundIcon.SetActive(false);
			}
		}
	}

	private void SetSelectedTreasure(TreasureButton treasureButton)
	{
		lastTreasureButton = treasureButton;

		// Clears every highlight before setting the chosen one, so only one button is highlighted.
		for (int i = 0; i < treasureButtons.Length; i++)
		{
			treasureButtons[i].SelectedImage.SetActive(false);
		}

		treasureButton.SelectedImage.SetActive(true);

		if (Account.Instance.CollectedTreasures.Property.FindIndex(x => x == treasureButton.TreasureID) != -1)
		{
			Database.TreasureQuest treasureQuest = Database.Instance.GetTreasureQuest(treasureButton.TreasureID);
			// Keys are built from TreasureName: a name N gives "Treasure/N", "Treasure/N
			// Description" and "Treasure/N Reward Description".
			treasureTitle.text = ScriptLocalization.Get("Treasure/" + treasureQuest.TreasureData.TreasureName);
			treasureDescription.text = ScriptLocalization.Get("Treasure/" + treasureQuest.TreasureData.TreasureName + " Description");
			treasureRewardDescription.text = ScriptLocalization.Get("Treasure/" + treasureQuest.TreasureData.TreasureName + " Reward Description");
			treasureSpin.SetTreasure(treasureButton.TreasureID);
			treasureSpin.gameObject.SetActive(true);
			treasureButton.TreasureFoundIcon.SetActive(true);
			TreasurePage.SetActive(true);
			MapPage.SetActive(false);
			LockedPage.SetActive(false);
		}
		else if (Account.Instance.ActiveTreasureMaps.Property.FindIndex(x => x == treasureButton.TreasureID) != -1)
		{
			Database.TreasureQuest treasureQuest = Database.Instance.GetTreasureQuest(treasureButton.TreasureID);
			// The map page shows only the map sprite; the title and description texts are left as
			// they were.
			mapImage.sprite = treasureQuest.TreasureData.MapSprite;
			treasureButton.TreasureFoundIcon.SetActive(false);
			treasureSpin.gameObject.SetActive(false);
			TreasurePage.SetActive(false);
			MapPage.SetActive(true);
			LockedPage.SetActive(false);
		}
		else
		{
			// For a treasure neither collected nor mapped, only the locked page is shown.
			treasureButton.TreasureFoundIcon.SetActive(false);
			treasureSpin.gameObject.SetActive(false);
			TreasurePage.SetActive(false);
			MapPage.SetActive(false);
			LockedPage.SetActive(true);
		}
	}

	private void EventManager_OnLanguageChanged()
	{
		if(lastTreasureButton != null)
		{
			SetSelectedTreasure(lastTreasureButton); 
		}
	}
	#endregion Auxiliary Functions
}
