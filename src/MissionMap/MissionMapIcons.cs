/*
 * Draws UI overlay icons that follow world-space locations on the mission map. Each
 * RegisterMapIcon event creates a child object with an image, an optional name label and a quest
 * marker. The icon is tracked in mapIcons until a RemoveMapIcon event for the same Transform
 * destroys it. Every LateUpdate projects each target through the main camera into canvas
 * coordinates and fades icons that are near the player. Zoom events resize all icons, labels and
 * markers together. Quest, main quest and inventory events recompute which quest markers are
 * visible.
 */
using System.Collections.Generic;
using static Database;
using UnityEngine;
using UnityEngine.UI;

namespace MissionMap {
	public class MissionMapIcons : MonoBehaviour {
		public Sprite QuestSprite;

		public Font SettlementNameFont;
		public Font IslandNameFont;

		public Color IslandNameColor = Color.white;
		public Color SettlementNameColor = Color.white;
		public Color NameOutlineColor = Color.black;

		public float SettlementFontSizeMin = 18f;
		public float SettlementFontSizeMax = 23f;
		public float IslandFontSizeMin = 15f;
		public float IslandFontSizeMax = 20f;

		/// <summary>
		/// This is the root RectTransform of the hierarchy. LateUpdate treats its sizeDelta as the
		/// full canvas size when converting viewport coordinates.
		/// </summary>
		RectTransform ViewportRect;
		Camera mainCam;

		List<Icon> mapIcons = new List<Icon>();

		const float ZOOM_SCALE = 0.5f;
		/// <summary>
		/// scaledZoom scales sizes and offsets, and actualZoom interpolates font sizes. Both are
		/// recomputed only in OnCameraZoom.
		/// </summary>
		float scaledZoom;
		float actualZoom;

		bool mainQuestAvailable;

		#region Quest Vars
		/// <summary>
		/// The marker size and position are multiplied by scaledZoom. For example, at scaledZoom
		/// 0.8 the marker is 48 units square and sits 4.8 units above the icon's top-right corner.
		/// </summary>
		const float QUEST_ITEM_SIZE = 60f;
		const float QUEST_POS_X = 0;
		const float QUEST_POS_Y = 6;
		const float NAME_POS_Y = 0;
		GameObject questIcon;
		#endregion

		Transform playerTransform;

		/// <summary>
		/// Holds the bookkeeping for one registered location: its world target, the created UI
		/// parts and the font range used when zooming. NameRect and Outline stay null when
		/// DisplayName is false.
		/// </summary>
		private class Icon {

			public Transform Target;
			public RectTransform Rect;
			public Image Image;

			public Vector2 Offset;

			public RectTransform QuestRect;

			public Text NameText;
			public RectTransform NameRect;
			public Outline Outline;
			public float FontSizeMin;
			public float FontSizeMax;
			public bool DisplayName;
			public readonly MapIconSize IconSize;
			public readonly LocationType LocationType;
			public readonly LocationID LocationID;

			public Icon(MapIconSize iconSize, LocationType locationType, LocationID locationID) {
				IconSize = iconSize;
				LocationType = locationType;
				LocationID = locationID;
			}
		}

		private void OnEnable () {
			MissionMapEvents.OnRegisterMapIcon += OnRegisterMapIcon;
			MissionMapEvents.OnRemoveMapIcon += OnRemoveMapIcon;
			HubEvents.OnQuestListUpdated += HubEvents_OnQuestListUpdated;
			HubEvents.OnMainQuestUpdated += HubEvents_OnQuestListUpdated;
			MissionMapEvents.OnCameraZoom += this.OnCameraZoom;
			MissionMapEvents.OnNewMainQuestAvailible += this.OnNewMainQuestAvailible;
			HubEvents.OnInventoryUpated += OnInventoryUpated;
		}
		private void OnDisable () {
			MissionMapEvents.OnRegisterMapIcon -= OnRegisterMapIcon;
			MissionMapEvents.OnRemoveMapIcon -= OnRemoveMapIcon;
			HubEvents.OnQuestListUpdated -= HubEvents_OnQuestListUpdated;
			HubEvents.OnMainQuestUpdated -= HubEvents_OnQuestListUpdated;
			MissionMapEvents.OnCameraZoom -= this.OnCameraZoom;
			MissionMapEvents.OnNewMainQuestAvailible -= this.OnNewMainQuestAvailible;
			HubEvents.OnInventoryUpated -= OnInventoryUpated;
		}

		private void Awake () {
			mainCam = Camera.main;
			ViewportRect = transform.root.GetComponent<RectTransform>();
			// Until the first zoom event arrives, scaledZoom is 0, so icons registered before then
			// have zero size, and actualZoom, left at 0, gives the minimum font size.
			scaledZoom = 0f;
		}

		private void Start () {
			// This runs in Start so every Awake has already run. LateUpdate reads playerTransform
			// each frame to measure the fade distance.
			playerTransform = MissionMapEvents.RequestPlayer();
		}

		/// <summary>
		/// The quest list update and the main quest update share this handler. It recomputes every
		/// icon's marker because any quest change can add or remove required locations.
		/// </summary>
		private void HubEvents_OnQuestListUpdated() {
			for(int count = mapIcons.Count, i = 0; i < count; i++) {
				mapIcons[i].QuestRect.gameObject.SetActive(HasQuestMarker(mapIcons[i]));
			}
		}

		private void OnRegisterMapIcon(Transform iconLocation, Location location, Vector2 offset) {
			// A location that the database lacks (GetLocation has logged it) gets no icon.
			if(location == null) return;
			GameObject newIconRoot = new GameObject("MapIcon", typeof(RectTransform), typeof(Image));
			newIconRoot.transform.SetParent(transform, false);
			mapIcons.Add(new Icon(location.IconSize, location.LocationType, location.LocationID));
			int index = mapIcons.Count - 1;

			mapIcons[index].Target = iconLocation;
			mapIcons[index].Rect = newIconRoot.GetComponent<RectTransform>();
			mapIcons[index].Image = newIconRoot.GetComponent<Image>();

			if(location.SpriteIcon != null) {
				mapIcons[index].Image.sprite = location.SpriteIcon;
			} else {
				mapIcons[index].Image.enabled = false;
			}

			// The IconSize enum value, read as an int, serves as the base edge length in canvas
			// units before the zoom factor is applied.
			mapIcons[index].Rect.sizeDelta = new Vector2((int)mapIcons[index].IconSize * scaledZoom, (int)mapIcons[index].IconSize * scaledZoom);

			mapIcons[index].Image.raycastTarget = false;
			mapIcons[index].Image.preserveAspect = true;


			mapIcons[index].Offset = offset;
			GameObject nameObject = new GameObject("NameText", typeof(RectTransform), typeof(Text), typeof(Outline));
			nameObject.transform.SetParent(newIconRoot.transform);
			mapIcons[index].NameText = nameObject.GetComponent<Text>();
			mapIcons[index].NameText.raycastTarget = false;
			mapIcons[index].NameText.enabled = false;
			switch(location.LocationType) {
				case LocationType.Hub:
				case LocationType.Settlement:
					mapIcons[index].DisplayName = true;
					mapIcons[index].FontSizeMin = SettlementFontSizeMin;
					mapIcons[index].FontSizeMax = SettlementFontSizeMax;
					mapIcons[index].NameText.color = SettlementNameColor;
					mapIcons[index].NameText.font = SettlementNameFont;
					break;
				case LocationType.Island:
					mapIcons[index].DisplayName = true;
					mapIcons[index].FontSizeMin = IslandFontSizeMin;
					mapIcons[index].FontSizeMax = IslandFontSizeMax;
					mapIcons[index].NameText.color = IslandNameColor;
					mapIcons[index].NameText.font = IslandNameFont;
					break;
				default:
					mapIcons[index].DisplayName = false;
					break;
			}
			if(mapIcons[index].DisplayName) {
				mapIcons[index].NameText.enabled = true;
				mapIcons[index].NameText.text = GetGameplayNames.GetLocationName(location.LocationID);
				// The font size moves linearly from min to max with actualZoom. For example, a
				// settlement at zoom 0.4 gets actualZoom 0.6, so 18 + 5 × 0.6 = 21.
				mapIcons[index].NameText.fontSize = Mathf.RoundToInt(mapIcons[index].FontSizeMin + (mapIcons[index].FontSizeMax - mapIcons[index].FontSizeMin)*(actualZoom));
				mapIcons[index].NameText.alignment = TextAnchor.UpperCenter;
				mapIcons[index].NameText.horizontalOverflow = HorizontalWrapMode.Overflow;
				mapIcons[index].NameText.verticalOverflow = VerticalWrapMode.Overflow;
				mapIcons[index].NameRect = nameObject.GetComponent<RectTransform>();
				mapIcons[index].NameRect.pivot = new Vector2(0.5f, 0f);
				// The pivot is at the bottom centre, so the label's bottom edge sits on the icon's
				// top edge. For example, IconSize 80 at scaledZoom 0.8 gives y = 32.
				mapIcons[index].NameRect.anchoredPosition = new Vector2(0f, scaledZoom * ((int)mapIcons[index].IconSize / 2f)); //Top of Icon
				mapIcons[index].NameRect.localScale = new Vector3(1f, 1f, 1f);
				mapIcons[index].Outline = nameObject.GetComponent<Outline>();
				mapIcons[index].Outline.effectColor = NameOutlineColor;
			}

			questIcon = new GameObject("MapIcon", typeof(RectTransform), typeof(Image));
			questIcon.transform.SetParent(newIconRoot.transform, false);
			RectTransform rect = questIcon.GetComponent<RectTransform>();
			Image image = questIcon.GetComponent<Image>();
			image.sprite = QuestSprite;
			// The pivot and both anchors are at (1,1), which pins the marker's top-right corner to
			// the icon's top-right corner before the offset is applied.
			rect.pivot = new Vector2(1, 1);
			rect.anchorMax = new Vector2(1,1);
			rect.anchorMin = new Vector2(1,1);
			rect.sizeDelta = new Vector2(QUEST_ITEM_SIZE * scaledZoom, QUEST_ITEM_SIZE * scaledZoom);
			rect.anchoredPosition = new Vector2(scaledZoom * QUEST_POS_X, scaledZoom * QUEST_POS_Y);

			image.raycastTarget = false;
			image.preserveAspect = true;
			questIcon.SetActive(HasQuestMarker(mapIcons[index]));
			mapIcons[index].QuestRect = rect;
		}

		private void OnRemoveMapIcon(Transform iconTransform) {
			int iconIndex = mapIcons.FindIndex(x => x.Target == iconTransform);
			if(iconIndex != -1) {
				// The GameObject is hidden now and destroyed at the end of the frame.
				mapIcons[iconIndex].Rect.gameObject.SetActive(false);
				Destroy(mapIcons[iconIndex].Rect.gameObject);
				mapIcons.RemoveAt(iconIndex);
			}
		}

		private void LateUpdate () {
			for(int i = 0; i < mapIcons.Count; i++) {
				Vector2 iconViewportPos = mainCam.WorldToViewportPoint(mapIcons[i].Target.position);
				// Viewport coordinates run from 0 to 1 and are shifted so that the canvas centre
				// becomes (0,0). For example, (0.75, 0.5) on a 1000×600 canvas gives (250, 0).
				Vector2 viewportAdjustedPos = new Vector2((iconViewportPos.x * ViewportRect.sizeDelta.x) - ViewportRect.sizeDelta.x * 0.5f, (iconViewportPos.y * ViewportRect.sizeDelta.y) - ViewportRect.sizeDelta.y * 0.5f);
				mapIcons[i].Rect.anchoredPosition = viewportAdjustedPos + mapIcons[i].Offset * scaledZoom;
				// 10000 is the squared distance, so icons within 100 world units of the player
				// fade to half alpha.
				if(Vector3.SqrMagnitude(playerTransform.position - mapIcons[i].Target.position) < 10000) {
					// unscaledDeltaTime keeps the fade running while Time.timeScale is 0. The
					// factor 4 × dt eases the colour about 7% of the way per frame at 60 fps.
					mapIcons[i].Image.color = Color.Lerp(mapIcons[i].Image.color, new Color(1,1,1,0.5f), Time.unscaledDeltaTime * 4f);
				} else {
					mapIcons[i].Image.color = Color.Lerp(mapIcons[i].Image.color, new Color(1,1,1,1), Time.unscaledDeltaTime * 4f);
				}
			}
		}

		void OnCameraZoom (float zoom) {
			// For example, zoom 0.4 gives scaledZoom = 1 - 0.2 = 0.8 and actualZoom = 0.6.
			scaledZoom = 1f-(ZOOM_SCALE*zoom);
			actualZoom = 1f-(zoom);
			for(int i = 0; i < mapIcons.Count; i++) {
				mapIcons[i].Rect.sizeDelta = new Vector2((int)mapIcons[i].IconSize * scaledZoom, (int)mapIcons[i].IconSize * scaledZoom);
				mapIcons[i].QuestRect.sizeDelta = new Vector2(QUEST_ITEM_SIZE * scaledZoom, QUEST_ITEM_SIZE * scaledZoom);
				if(mapIcons[i].DisplayName) {
					mapIcons[i].NameRect.anchoredPosition = new Vector2(0f, scaledZoom * ((int)mapIcons[i].IconSize / 2f)); //Top of Icon
					mapIcons[i].NameText.fontSize = Mathf.RoundToInt(mapIcons[i].FontSizeMin + (mapIcons[i].FontSizeMax - mapIcons[i].FontSizeMin)*(actualZoom));
				}


				mapIcons[i].QuestRect.anchoredPosition = new Vector2(scaledZoom * QUEST_POS_X, scaledZoom * QUEST_POS_Y);
			}
		}

		private void OnNewMainQuestAvailible(bool questAvailible) {
			mainQuestAvailable = questAvailible;
			// Only the first Hub icon gets the main quest marker here; the quest refreshes mark every
			// Hub icon from mainQuestAvailable.
			int mainQuestIconIndex = mapIcons.FindIndex(x => x.LocationType == LocationType.Hub);
			if(mainQuestIconIndex != -1) {
				mapIcons[mainQuestIconIndex].QuestRect.gameObject.SetActive(HasQuestMarker(mapIcons[mainQuestIconIndex]));
			}
		}

		/// <summary>
		/// A location needed by a quest is marked, and so is the Hub while a main quest waits.
		/// </summary>
		private bool HasQuestMarker(Icon icon) {
			return QuestManager.IsLocationRequiredByQuest(icon.LocationID) || (mainQuestAvailable && icon.LocationType == LocationType.Hub);
		}

		/// <summary>
		/// An inventory change can affect whether a quest still needs a location, so every marker
		/// is re-evaluated.
		/// </summary>
		private void OnInventoryUpated() {
			for(int i = 0; i < mapIcons.Count; i++) {
				mapIcons[i].QuestRect.gameObject.SetActive(HasQuestMarker(mapIcons[i]));
			}
		}
	}
}
