/*
 * Drives the "_Dissolve" value of a per-ship copy of the damage material. Each hit sets it from a
 * curve over the health fraction, and death tweens it to 1 over seven seconds. OnShipStatsChanged
 * creates the copy and sets its decal from the sail id, so hits and death change nothing before
 * that first call.
 */
using DG.Tweening;
using UnityEngine;

public class SailFX : MonoBehaviour {

	public Material DefaultDamageMat;
	public AnimationCurve DamageCurve;

	public GameObject ShipObject;
	
	protected Health _health;
	protected CharacterShip _characterShip;
	protected ShipObject _shipObject;

	protected AnimationCurve _sailsDamageCurve;
	public Material SailDamageMat { get; protected set; }

	protected virtual void Awake()
	{
		_health = GetComponent<Health>();
		_characterShip = GetComponent<CharacterShip>();

		if (_characterShip != null)
		{
			_characterShip.OnShipInitialize += OnShipInitialize;
			_characterShip.OnShipStatsChanged += OnShipStatsChanged;
		}

		if (_health != null)
		{
			_health.OnHit += OnHealthChange;
			_health.OnDeath += OnDeath;
		}

		// This writes to the shared asset, so copies made from it later start with no dissolve.
		DefaultDamageMat.SetFloat("_Dissolve", 0);
	}

	protected virtual void Start()
	{
		OnShipInitialize();
	}
	
   protected virtual void OnDestroy()
	{
		if (_health != null)
        {
			_health.OnHit -= OnHealthChange;
			_health.OnDeath -= OnDeath;
		}

		if (_characterShip != null)
		{
			_characterShip.OnShipInitialize -= OnShipInitialize;
			_characterShip.OnShipStatsChanged -= OnShipStatsChanged;
		}

		// The copy is created here at runtime, so it is destroyed here with the component.
		if (SailDamageMat != null)
		{
			Destroy(SailDamageMat);
		}
	}

	protected virtual void OnShipInitialize()
	{
		// Falls back to the inspector DamageCurve when no ship data is available.
		_sailsDamageCurve = _characterShip != null && _characterShip.Data != null ? _characterShip.Data.SailsDamageCurve : DamageCurve;
    }
	public virtual void OnShipStatsChanged()
	{
		if (SailDamageMat == null)
		{
			SailDamageMat = new Material(DefaultDamageMat);
		}

		string sailID = string.Empty;
		if (_characterShip != null && _characterShip.ShipSaveStats != null)
		{
			sailID = _characterShip.ShipSaveStats.SailId;
		}

		// An empty sail id leaves whatever decal the copy already had.
		if (!string.IsNullOrEmpty(sailID))
		{
			Database.Flag sail = WelbeVel.Singleton<Database>.Instance.GetSail(sailID);
			if (sail != null)
			{
				SailDamageMat.SetTexture("_Decal", sail.Texture);
			}
			else
			{
				SailDamageMat.SetTexture("_Decal", null);
			}
		}
	}

	protected virtual void OnHealthChange()
	{
		// The curve is re-read on every hit. For example, if the curve maps health 0.4 to 0.6,
		// "_Dissolve" becomes 0.6; the result is clamped to [0, 1].
		OnShipInitialize();
		if (_health != null && SailDamageMat != null && _health.IsAlive())
		{
			// The ship's sail damage curve, taken in OnShipInitialize.
			SailDamageMat.SetFloat("_Dissolve", Mathf.Clamp01(_sailsDamageCurve.Evaluate(_health.CurrentHealth01)));
		}
	}

	protected virtual void OnDeath()
	{
		if (SailDamageMat != null)
		{
			SailDamageMat.DOFloat(1, "_Dissolve", 7);
		}
	}

}
