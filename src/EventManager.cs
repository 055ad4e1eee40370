using UnityEngine;

/// <summary>
/// Global game events, and the delegate types that the other event classes are built on.
/// </summary>
public static class EventManager
{
	public delegate void Event();
	public delegate void GenericDelegate<T>(T value);
	public delegate void GenericDoubleDelegate<T1, T2>(T1 value1, T2 value2);
	public delegate void GenericTripleDelegate<T1, T2, T3>(T1 value1, T2 value2, T3 value3);
	public delegate T GenericReturn<T>();
	public delegate TResult ReturnDelegate<TResult, T>(T value);

	// The language is changed through I2; its change is handed on as OnLanguageChanged.
	static EventManager()
	{
		I2.Loc.LocalizationManager.OnLocalizeEvent += LanguageChanged;
	}

	public static event Event OnLoadScene;
	public static event GenericDelegate<float> OnTimeScaleChanged;
	public static event GenericDelegate<Transform> OnEnemyKilled;

	// Slot-and-key UI: a key of a drag menu is picked up (true) or let go (false).
	public static event GenericDoubleDelegate<string, bool> OnKeyDrag;
	public static event Event OnKeyPoolRefresh;

	public static void KeyDrag(string dragMenuId, bool drag)
	{
		if (OnKeyDrag != null)
			OnKeyDrag(dragMenuId, drag);
	}

	/// <summary>
	/// Sets Time.timeScale; raises OnTimeScaleChanged only when raiseEvent is set.
	/// </summary>
	public static void ChangeTimeScale(float timeScale, bool raiseEvent)
	{
		Time.timeScale = timeScale;

		if (raiseEvent && OnTimeScaleChanged != null)
			OnTimeScaleChanged(timeScale);
	}

	public static void EnemyKilled(Transform enemy)
	{
		if (OnEnemyKilled != null)
			OnEnemyKilled(enemy);
	}

	// Quests
	public static event Event OnLanguageChanged;
	public static event GenericDelegate<RectTransform> OnPlayQuestCompleteEffect;

	static void LanguageChanged()
	{
		if (OnLanguageChanged != null)
			OnLanguageChanged();
	}

	/// <summary>
	/// Asks for the quest-complete effect over the claimed quest's slot.
	/// </summary>
	public static void PlayQuestCompleteEffect(RectTransform questSlot)
	{
		if (OnPlayQuestCompleteEffect != null)
			OnPlayQuestCompleteEffect(questSlot);
	}

	#region Battle
	// Requests: a part of the battle scene (pool, targeting, HUD, ammo store) answers by subscribing;
	// with none, the request does the plainest work itself.
	public static event ReturnDelegate<GameObject, GameObject> OnRequestSpawnProjectile;
	public static GameObject RequestSpawnProjectile(GameObject prefab)
	{
		if (OnRequestSpawnProjectile != null) return OnRequestSpawnProjectile(prefab);
		return Object.Instantiate(prefab);
	}

	public static event GenericDelegate<GameObject> OnDespawnProjectile;
	public static void DespawnProjectile(GameObject go)
	{
		if (OnDespawnProjectile != null) OnDespawnProjectile(go);
		else Object.Destroy(go);
	}

	/// <summary>The answer comes through the callback, before the request returns.</summary>
	public static event GenericDelegate<GenericDelegate<Transform>> OnRequestTarget;
	public static void RequestTarget(GenericDelegate<Transform> callback)
	{
		if (OnRequestTarget != null) OnRequestTarget(callback);
	}

	public static event GenericDelegate<GenericDelegate<Transform>> OnRequestBestVisibleTarget;
	public static void RequestBestVisibleTarget(GenericDelegate<Transform> callback)
	{
		if (OnRequestBestVisibleTarget != null) OnRequestBestVisibleTarget(callback);
	}

	/// <summary>With no answer, the object tagged Player.</summary>
	public static event GenericReturn<Transform> OnRequestPlayer;
	public static Transform RequestPlayer()
	{
		if (OnRequestPlayer != null) return OnRequestPlayer();
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		return player != null ? player.transform : null;
	}

	/// <summary>The screen point the player aims through; with no answer, the middle of the screen.</summary>
	public static event GenericDelegate<GenericDelegate<Vector2>> OnRequestTargettingPosition;
	public static void RequestTargettingPosition(GenericDelegate<Vector2> callback)
	{
		if (OnRequestTargettingPosition != null) OnRequestTargettingPosition(callback);
		else callback(new Vector2(Screen.width / 2f, Screen.height / 2f));
	}

	/// <summary>Rounds left of a type; -1 means unlimited, which is also the answer when no ammo store answers.</summary>
	public static event ReturnDelegate<int, ProjectileType> OnRequestAmmoAmount;
	public static int RequestAmmoAmount(ProjectileType type)
	{
		if (OnRequestAmmoAmount != null) return OnRequestAmmoAmount(type);
		return -1;
	}

	/// <summary>Announces the player's death; with no listener (nothing to offer first) the player is killed at once.</summary>
	public static event Event OnPreKillPlayer;
	public static void PreKillPlayer()
	{
		if (OnPreKillPlayer != null) OnPreKillPlayer();
		else PlayerKilled();
	}

	public static event Event OnPlayerKilled;
	public static void PlayerKilled() { if (OnPlayerKilled != null) OnPlayerKilled(); }

	public static event GenericDoubleDelegate<PickupType, float> OnPickup;
	public static void Pickup(PickupType pickup, float value) { if (OnPickup != null) OnPickup(pickup, value); }

	public static event GenericDelegate<ProjectileType> OnAmmoTypeChanged;
	public static void AmmoTypeChanged(ProjectileType type) { if (OnAmmoTypeChanged != null) OnAmmoTypeChanged(type); }

	public static event GenericDoubleDelegate<ProjectileType, int> OnAmmoUsed;
	public static void AmmoUsed(ProjectileType type, int amount) { if (OnAmmoUsed != null) OnAmmoUsed(type, amount); }

	public static event GenericDoubleDelegate<Transform, float> OnShipInFiringRange;
	public static void ShipInFiringRange(Transform ship, float size) { if (OnShipInFiringRange != null) OnShipInFiringRange(ship, size); }

	public static event Event OnNoShipInFiringRange;
	public static void NoShipInFiringRange() { if (OnNoShipInFiringRange != null) OnNoShipInFiringRange(); }

	public static event GenericDelegate<Transform> OnTargetChanged;
	public static void TargetChanged(Transform target) { if (OnTargetChanged != null) OnTargetChanged(target); }

	public static event Event OnFireInput;
	public static void FireInput() { if (OnFireInput != null) OnFireInput(); }

	public static event GenericDelegate<float> OnCameraYawChanged;
	public static void CameraYawChanged(float yaw) { if (OnCameraYawChanged != null) OnCameraYawChanged(yaw); }

	public static event GenericDoubleDelegate<SpecialType, int> OnSpecialUsed;
	public static void SpecialUsed(SpecialType type, int amount) { if (OnSpecialUsed != null) OnSpecialUsed(type, amount); }

	public static event GenericDoubleDelegate<SpecialType, int> OnSpecialClick;
	public static void SpecialClick(SpecialType type, int amount) { if (OnSpecialClick != null) OnSpecialClick(type, amount); }

	public static event GenericDelegate<ProjectileType> OnUseSpecialWeapon;
	public static void UseSpecialWeapon(ProjectileType type) { if (OnUseSpecialWeapon != null) OnUseSpecialWeapon(type); }

	public static event GenericDelegate<Vector3> OnTouchInputBattleMap;
	public static void TouchInputBattleMap(Vector3 screenPosition) { if (OnTouchInputBattleMap != null) OnTouchInputBattleMap(screenPosition); }

	public static event Event OnFireSpecial;
	public static void FireSpecial() { if (OnFireSpecial != null) OnFireSpecial(); }

	public static event GenericDelegate<Transform> OnEnemyHit;
	public static void EnemyHit(Transform enemy) { if (OnEnemyHit != null) OnEnemyHit(enemy); }

	public static event GenericDelegate<float> OnGunsFired;
	public static void GunsFired(float fireRate) { if (OnGunsFired != null) OnGunsFired(fireRate); }

	public static event GenericDelegate<float> OnPlayerHealthChanged;
	public static void PlayerHealthChanged(float health01) { if (OnPlayerHealthChanged != null) OnPlayerHealthChanged(health01); }

	public static event GenericDelegate<float> OnPlayerSailIntegrityChanged;
	public static void PlayerSailIntegrityChanged(float sails01) { if (OnPlayerSailIntegrityChanged != null) OnPlayerSailIntegrityChanged(sails01); }

	public static event GenericDoubleDelegate<float, int> OnPlayerCrewChanged;
	public static void PlayerCrewChanged(float crew01, int startCrew) { if (OnPlayerCrewChanged != null) OnPlayerCrewChanged(crew01, startCrew); }

	// Enemies, allies and waves
	/// <summary>With no answer, a new instance of the prefab.</summary>
	public static event ReturnDelegate<GameObject, GameObject> OnRequestEnemy;
	public static GameObject RequestEnemy(GameObject prefab)
	{
		if (OnRequestEnemy != null) return OnRequestEnemy(prefab);
		return Object.Instantiate(prefab);
	}

	/// <summary>The battle's difficulty modifier; with no answer, 1.</summary>
	public static event GenericReturn<float> OnRequestDifficulty;
	public static float RequestDifficulty()
	{
		if (OnRequestDifficulty != null) return OnRequestDifficulty();
		return 1f;
	}

	public static event GenericDelegate<Transform> OnRegisterEnemy;
	public static void RegisterEnemy(Transform enemy) { if (OnRegisterEnemy != null) OnRegisterEnemy(enemy); }

	public static event GenericDelegate<Transform> OnRegisterAlly;
	public static void RegisterAlly(Transform ally) { if (OnRegisterAlly != null) OnRegisterAlly(ally); }

	public static event GenericDoubleDelegate<bool, Health> OnBoardingTriggered;
	public static void BoardingTriggered(bool boarding, Health ship) { if (OnBoardingTriggered != null) OnBoardingTriggered(boarding, ship); }

	public static event GenericDelegate<int> OnWaveClear;
	public static void WaveClear(int wave) { if (OnWaveClear != null) OnWaveClear(wave); }

	public static event GenericDelegate<int> OnWaveFailed;
	public static void WaveFailed(int wave) { if (OnWaveFailed != null) OnWaveFailed(wave); }

	public static event Event OnWaveClearAnimationFinished;
	public static void WaveClearAnimationFinished() { if (OnWaveClearAnimationFinished != null) OnWaveClearAnimationFinished(); }

	public static event Event OnWaveFailAnimationFinished;
	public static void WaveFailAnimationFinished() { if (OnWaveFailAnimationFinished != null) OnWaveFailAnimationFinished(); }
	#endregion
}
