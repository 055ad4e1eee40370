/*
 * A static event hub for the mission map, with one event and one raiser method per kind of map,
 * ship, quest, menu and camera signal. Components subscribe to the events they care about, and any
 * code can call the matching raiser without referencing those components. Plain raisers fire and
 * forget. The Request methods return a value from whichever listener answers, and each one has its
 * own fallback when nobody is subscribed. The events are static, so a subscriber stays reachable
 * until it unsubscribes. Subscribers therefore pair += with -=, as the icons component does in
 * OnEnable and OnDisable.
 */
using static Database;
using UnityEngine;
using WelbeVel.Hub;

namespace MissionMap {
	public class MissionMapEvents {

		#region Start Combat Events
		/// <summary>
		/// Every pair in this class follows one pattern: the raiser invokes the event only when it
		/// has at least one subscriber. Raising an event that nobody listens to therefore does
		/// nothing and throws nothing.
		/// </summary>
		public static event EventManager.GenericDelegate<Transform> OnStartCombat;
		public static void StartCombat(Transform target) {
			if(OnStartCombat != null) OnStartCombat(target);
		}
		#endregion

		#region Show Main Quest
		public static event EventManager.Event OnShowMainQuest;
		public static void ShowMainQuest() {
			if(OnShowMainQuest != null) OnShowMainQuest();
		}
		#endregion

		#region Show Story Quest
		public static event EventManager.Event OnShowStoryQuest;
		public static void ShowStoryQuest() {
			if (OnShowStoryQuest != null) OnShowStoryQuest();
		}
		#endregion

		#region Update Timer
		public static event EventManager.GenericDelegate<float> OnUpdateCombatTimer;
		public static void UpdateCombatTimer(float timeValue) {
			if (OnUpdateCombatTimer != null) OnUpdateCombatTimer(timeValue);
		}
		#endregion

		#region Map Touch
		/// <summary>
		/// MapTouch, MapRelease and MapDrag carry raw touch positions; MapDrag also carries the
		/// frame's movement delta, so listeners need not track the previous position themselves.
		/// </summary>
		public static event EventManager.GenericDelegate<Vector3> OnMapTouch;
		public static void MapTouch(Vector3 touchPos) {
			if(OnMapTouch != null) OnMapTouch(touchPos);
		}
		#endregion

		#region Map Release
		public static event EventManager.GenericDelegate<Vector3> OnMapRelease;
		public static void MapRelease(Vector3 releasePos) {
			if(OnMapRelease != null) OnMapRelease(releasePos);
		}
		#endregion

		#region Map Drag
		public static event EventManager.GenericDoubleDelegate<Vector3,Vector3> OnMapDrag;
		public static void MapDrag(Vector3 dragPos, Vector3 dragDelta) {
			if(OnMapDrag != null) OnMapDrag(dragPos, dragDelta);
		}
		#endregion

		#region Camera Drag
		public static event EventManager.GenericDoubleDelegate<Vector3,Vector3> OnCameraDrag;
		public static void CameraDrag(Vector3 dragPos, Vector3 dragDelta){
			if (OnCameraDrag != null) OnCameraDrag(dragPos, dragDelta);
		}
		#endregion

		#region Map Pinch
		/// <summary>
		/// Both Touch structs are passed as they are, so a listener can compute the pinch distance
		/// and its change from their positions and deltas.
		/// </summary>
		public static event EventManager.GenericDoubleDelegate<Touch,Touch> OnMapPinch;
		public static void MapPinch(Touch touchOne, Touch touchTwo) {
			if(OnMapPinch != null) OnMapPinch(touchOne, touchTwo);
		}
		#endregion

		#region Ship Became Inactive
		public static event EventManager.GenericDelegate<Transform> OnShipBecameInactive;
		public static void ShipBecameInactive(Transform shipTransform) {
			if(OnShipBecameInactive != null) OnShipBecameInactive(shipTransform);
		}
		#endregion

		#region Ship Became Active
		public static event EventManager.GenericDelegate<Transform> OnShipBecameActive;
		public static void ShipBecameActive(Transform shipTransform) {
			if(OnShipBecameActive != null) OnShipBecameActive(shipTransform);
		}
		#endregion

		#region Ship Path Complete
		public static event EventManager.GenericDelegate<Transform> OnShipPathComplete;
		public static void ShipPathComplete(Transform shipTransform) {
			if(OnShipPathComplete != null) OnShipPathComplete(shipTransform);
		}
		#endregion

		#region Ship Targeted
		public static event EventManager.GenericDelegate<Transform> OnShipTargeted;
		public static void ShipTargeted(Transform shipTransform) {
			if(OnShipTargeted != null) OnShipTargeted(shipTransform);
		}
		#endregion

		#region Ship Target Released
		public static event EventManager.Event OnShipTargetReleased;
		public static void ShipTargetReleased() {
			if(OnShipTargetReleased != null) OnShipTargetReleased();
		}
		#endregion

		#region Show Ship Info
		public static event EventManager.Event OnShowShipInfo;
		public static void ShowShipInfo() {
			if(OnShowShipInfo != null) OnShowShipInfo();
		}
		#endregion

		#region Hide Ship Info
		public static event EventManager.Event OnHideShipInfo;
		public static void HideShipInfo(){
			if(OnHideShipInfo != null) OnHideShipInfo ();
		}
		#endregion

		#region Register Ship
		public static event EventManager.GenericDelegate<Transform> OnRegisterShip;
		public static void RegisterShip(Transform shipTransform) {
			if(OnRegisterShip != null) OnRegisterShip(shipTransform);
		}
		#endregion

		#region Request Player
		/// <summary>
		/// The raiser returns whatever the delegate call yields, and if several listeners are
		/// subscribed C# returns only the last one's result. With no listener, RequestPlayer
		/// returns null without logging. The icons component calls this in Start and reads the
		/// result every frame.
		/// </summary>
		public static event EventManager.GenericReturn<Transform> OnRequestPlayer;
		public static Transform RequestPlayer() {
			if(OnRequestPlayer != null) return OnRequestPlayer();
			return null;
		}
		#endregion

		#region Register Map Icon
		/// <summary>
		/// MissionMapIcons builds one overlay icon per call and ignores calls with a null location.
		/// The offset is multiplied by the current zoom factor and then added to the projected
		/// screen position.
		/// </summary>
		public static event EventManager.GenericTripleDelegate<Transform, Location, Vector2> OnRegisterMapIcon;
		public static void RegisterMapIcon(Transform iconLocation, Location location, Vector2 offset) {
			if(OnRegisterMapIcon != null) OnRegisterMapIcon(iconLocation, location, offset);
		}
		#endregion

		#region Remove Map Icon
		/// <summary>
		/// Listeners match on the same Transform instance that was passed to RegisterMapIcon, so
		/// callers must remove an icon with that exact Transform.
		/// </summary>
		public static event EventManager.GenericDelegate<Transform> OnRemoveMapIcon;
		public static void RemoveMapIcon(Transform iconLocation) {
			if(OnRemoveMapIcon != null) OnRemoveMapIcon(iconLocation);
		}
		#endregion

		#region Request Camera Target Type
		public static event EventManager.GenericReturn<CameraTarget> OnRequestCameraTargetType;
		public static CameraTarget RequestCameraTargetType() {
			if(OnRequestCameraTargetType != null) return OnRequestCameraTargetType();
			// Unlike RequestPlayer, a missing listener here is logged as an error, and the caller
			// still gets a usable value, CameraTarget.Player, instead of an exception.
			Debug.LogError("No listeners found for OnRequestCameraTargetType, defaulting to player camera target");
			return CameraTarget.Player;
		}
		#endregion

		#region Player Clicked
		public static event EventManager.Event OnPlayerClicked;
		public static void PlayerClicked() {
			if(OnPlayerClicked != null) OnPlayerClicked();
		}
		#endregion

		#region Port Clicked
		public static event EventManager.Event OnPortClicked;
		public static void PortClicked() {
			if(OnPortClicked != null) OnPortClicked();
		}
		#endregion

		#region Map Paused
		public static event EventManager.GenericDelegate<bool> OnMapPaused;
		public static void MapPaused(bool paused) {
			if(OnMapPaused != null) OnMapPaused(paused);
		}
		#endregion

		#region Enter Settlement
		public static event EventManager.GenericDoubleDelegate<LocationID, ShopData> OnEnterSettlement;
		public static void EnterSettlement(LocationID locationID, ShopData shopData) {
			if(OnEnterSettlement != null) OnEnterSettlement(locationID, shopData);
		}
		#endregion

		#region Enter Hub
		public static event EventManager.Event OnEnterHub;
		public static void EnterHub() {
			if(OnEnterHub != null) OnEnterHub();
		}
		#endregion

		#region Camera Target Changed
		public static event EventManager.GenericDelegate<CameraTarget> OnCameraTargetChanged;
		public static void CameraTargetChanged(CameraTarget cameraTarget) {
			if(OnCameraTargetChanged != null) OnCameraTargetChanged(cameraTarget);
		}
		#endregion

		#region Open Menu
		/// <summary>
		/// OpenMenu and CloseMenu are meant to be raised in pairs: MissionMapMenu raises one on
		/// show and the other on either answer, and MissionMapMenuListener guards against raising
		/// twice in a row.
		/// </summary>
		public static event EventManager.Event OnOpenMenu;
		public static void OpenMenu() {
			if(OnOpenMenu != null) OnOpenMenu();
		}
		#endregion

		#region Close Menu
		public static event EventManager.Event OnCloseMenu;
		public static void CloseMenu() {
			if(OnCloseMenu != null) OnCloseMenu();
		}
		#endregion

		#region Send To Ship Pool
		public static event EventManager.GenericDoubleDelegate<Transform, string> OnSendToShipPool;
		public static void SendToShipPool(Transform transform, string shipType) {
			if(OnSendToShipPool != null) OnSendToShipPool(transform, shipType);
		}
		#endregion

		#region Request From Ship Pool
		public static event EventManager.ReturnDelegate<Transform, string> OnRequestFromShipPool;
		/// <summary>
		/// The ship type string selects which pooled ship the listener hands out. With no listener
		/// this returns null silently, so callers must handle a null Transform.
		/// </summary>
		public static Transform RequestFromShipPool(string shipType) {
			if(OnRequestFromShipPool != null) return OnRequestFromShipPool(shipType);
			return null;
		}
		#endregion
		
		#region Camera Zoom
		/// <summary>
		/// MissionMapIcons turns this value into an icon scale of 1 - 0.5 × zoom: zoom 0 gives full
		/// size and zoom 1 gives half size.
		/// </summary>
		public static event EventManager.GenericDelegate<float> OnCameraZoom;
		public static void CameraZoom(float zoom) {
			if (OnCameraZoom != null) OnCameraZoom(zoom);
		}
		#endregion

		#region New Main Quest
		/// <summary>
		/// The icons component stores this flag and uses it to decide whether Hub icons show the
		/// quest marker.
		/// </summary>
		public static event EventManager.GenericDelegate<bool> OnNewMainQuestAvailible;
		public static void  NewMainQuestAvailible(bool questAvailible) {
			if (OnNewMainQuestAvailible != null) OnNewMainQuestAvailible(questAvailible);
		}
		#endregion

		#region Request Ship Inventory
		public static event EventManager.GenericReturn<Inventory> OnRequestShipInventory;
		public static Inventory RequestShipInventory() {
			// Both inventory requests log an error and return null when nobody listens, so a
			// caller gets null both when no listener exists and when a listener itself returns
			// null.
			if(OnRequestShipInventory != null) return OnRequestShipInventory();
			Debug.LogError("No listeners found for OnRequestShipInventory, returning null");
			return null;
		}
		#endregion

		#region Request Warehouse Inventory
		public static event EventManager.GenericReturn<Inventory> OnRequestWarehouseInventory;
		public static Inventory RequestWarehouseInventory() {
			if(OnRequestWarehouseInventory != null) return OnRequestWarehouseInventory();
			Debug.LogError("No listeners found for OnRequestWarehouseInventory, returning null");
			return null;
		}
		#endregion

		#region Disable Abandon Quest Button For Tutorial
		public static event EventManager.Event OnTutorialDisableAbandonQuest;
		public static void TutorialDisableAbandonQuest() {
			if(OnTutorialDisableAbandonQuest != null) OnTutorialDisableAbandonQuest();
		}
		#endregion

		#region OnTutorialDisableShipInfo
		public static event EventManager.Event OnTutorialDisableShipInfo;
		public static void TutorialDisableShipInfo() {
			if(OnTutorialDisableShipInfo != null) OnTutorialDisableShipInfo();
		}
		#endregion

		#region QuestTab
		public static event EventManager.ReturnDelegate<Quest[], LocationID> OnRequestSettlementQuests;
		public static Quest[] RequestSettlementQuests(LocationID settlementID) {
			// With no listener this returns null, not an empty array, so callers that loop over
			// the result must check for null first.
			if(OnRequestSettlementQuests != null) return OnRequestSettlementQuests(settlementID);
			Debug.LogError("No listeners found for OnRequestSettlementQuests, returning null");
			return null;
		}
		#endregion

		#region Quest Accepted
		public static event EventManager.GenericDelegate<int> OnAcceptQuest;
		public static void AcceptQuest(int questID) {
			if (OnAcceptQuest != null) OnAcceptQuest(questID);
		}
		#endregion

		#region Enter Treasure Location
		public static event EventManager.Event OnEnterTreasureLocation;
		public static void EnterTreasureLocation() {
			if(OnEnterTreasureLocation != null) OnEnterTreasureLocation();
		}
		#endregion

		#region Introduce Combat Enemy
		public static event EventManager.Event OnCombatTutorialShip;
		public static void CombatTutorialShip(){
			if (OnCombatTutorialShip != null) OnCombatTutorialShip ();
		}
		#endregion

		#region Update Maze Points
		public static event EventManager.GenericDelegate<Transform> OnUpdateMazePoints;
		public static void UpdateMazePoints(Transform points) {
			if (OnUpdateMazePoints != null) OnUpdateMazePoints(points);
		}
		#endregion

		#region Request Maze Points
		public static event EventManager.GenericDelegate<System.Action<Transform>> OnRequestMazePoint;
		public static void RequestMazePoints(System.Action<Transform> cb) {
			// This is a callback-style request: listeners answer by invoking cb with the maze
			// points Transform. Nothing in this method calls cb, so cb runs only if and when a
			// listener calls it.
			if (OnRequestMazePoint != null) OnRequestMazePoint(cb);
		}
		#endregion

		#region Maze Finished
		public static event EventManager.Event OnMazeFinished;
		public static void MazeFinished() {
			if(OnMazeFinished != null) OnMazeFinished();
		}
		#endregion
	}
}
