/*
 * Presents one player ship in the garage menu. Selecting it spawns the ship model once, applies
 * the saved skin and sets the camera zoom. Upgrade slots are highlighted by swapping gun or hull
 * materials for copies built from selectedShader, and Update pulses the copies' _blend value every
 * frame. FixedUpdate sways and bobs the ship. The static GetGunForSlot turns a slot type and the
 * ship data's Golden ability into a gun name and returns that gun's prefab from the Database. It
 * is shared with the non-garage overload that calls it.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeVel;
using WelbeVel.Utility;
using DG.Tweening;
using WelbeVel.Garage;

public class GaragePlayer : CharacterShip, IGarageItem
{
	public Shader selectedShader;
    public Shader SailSelectedShader;
    public Shader LockedShader;
    /// <summary>
    /// Gates OnGunUpgradeId: while this is false, changes to the account's gun upgrade id are
    /// ignored and gunId is not updated there.
    /// </summary>
    protected bool _initialized = false;
    public bool ShouldSkipInMenu;
    

    protected Tween[] _sailTweens;

    /// <summary>
    /// Static, so one selected-gun material is shared by every GaragePlayer instance. It is built
    /// from whichever instance first reads SeletedGunMaterial.
    /// </summary>
    protected static Material _seletedGunMaterial;
    /// <summary>
    /// Highlight copies of the hull materials, one per entry of _defaultShipMaterial, built by
    /// ShipSeletedMaterial and pulsed in Update.
    /// </summary>
    protected Material[] _shiptMaterial;
    /// <summary>
    /// The hull's shared materials captured in SpawnShip. The lazily built highlight and locked
    /// arrays take their length and textures from it, so they must not be read before SpawnShip has
    /// run.
    /// </summary>
    protected Material[] _defaultShipMaterial;
    protected Material[] _LockedShaderMaterial;

	public Material DefaultGunMaterial;

    /// <summary>
    /// Seconds since the last CreateNewSet and the phase of the highlight pulse. Resetting it to 0
    /// starts the pulse at its strongest blend of 0.5.
    /// </summary>
    protected float timer = 0.0f;
	/// <summary>
	/// Last gun upgrade id seen, compared with the account's value to decide whether UpdateGunSet
	/// runs.
	/// </summary>
	protected string gunId = null;
    protected List<GameObject> _SelectedGuns = new List<GameObject>();
    protected List<GameObject> _DisabledGuns = new List<GameObject>();

    protected List<Renderer> _sails = new List<Renderer>();
    protected int zoomDistance;

    public PlayerShipData PlayerShipData { get; protected set; }
    public bool IsSailOpen { get; protected set; }

    public override bool IsPlayerController
    {
        get { return true; }
    }

    /// <summary>
    /// Built on first read, so selectedShader and DefaultGunMaterial must both be set by then; the
    /// copy takes its _MainTex from DefaultGunMaterial.
    /// </summary>
    protected Material SeletedGunMaterial
    {
        get
        {
            if (_seletedGunMaterial != null)
            {
                return _seletedGunMaterial;
            }

            _seletedGunMaterial = new Material(selectedShader);
            _seletedGunMaterial.SetTexture("_MainTex", DefaultGunMaterial.GetTexture("_MainTex"));
            return _seletedGunMaterial;
        }
    }

    /// <summary>
    /// On first read, makes one selectedShader material per default hull material, each copying the
    /// matching _MainTex. The array keeps its index order, so it can replace sharedMaterials slot
    /// for slot.
    /// </summary>
    protected Material[] ShipSeletedMaterial
    {
        get
        {
            if (_shiptMaterial == null)
            {
                _shiptMaterial = new Material[_defaultShipMaterial.Length];

                for (int i = 0; i < _shiptMaterial.Length; i++)
                {
                    _shiptMaterial[i] = new Material(selectedShader);
                    _shiptMaterial[i].SetTexture("_MainTex", _defaultShipMaterial[i].GetTexture("_MainTex"));
                }
            }
            return _shiptMaterial;
        }
    }
    /// <summary>
    /// Same lazy pattern as ShipSeletedMaterial, but built with LockedShader.
    /// </summary>
    protected Material[] LockedShaderMaterial
    {
        get
        {

            if (_LockedShaderMaterial == null)
            {
                _LockedShaderMaterial = new Material[_defaultShipMaterial.Length];

                for (int i = 0; i < _LockedShaderMaterial.Length; i++)
                {
                    _LockedShaderMaterial[i] = new Material(LockedShader);
                    _LockedShaderMaterial[i].SetTexture("_MainTex", _defaultShipMaterial[i].GetTexture("_MainTex"));
                }
            }
            return _LockedShaderMaterial;
        }
    }

    /// <summary>
    /// sr caches the skin renderer. defaultSkinMat is its material from before any skin was
    /// applied, which UpdateSails restores for the "Default" skin.
    /// </summary>
    MeshRenderer sr;
    Material defaultSkinMat;
    /// <summary>
    /// True until ResetAllMaterials has taken DefaultGunMaterial from a gun; the parameterless
    /// SpawnShip sets it back to true.
    /// </summary>
    private bool fetchGunMaterial = true;
	/// <summary>
	/// On the first read after ShipInfo exists, the getter caches ShipInfo.MeshRenderer and records
	/// its current shared material as the default. It returns null while ShipInfo is null.
	/// </summary>
	private  MeshRenderer skinRenderer
	{
		get
		{
			if(sr==null&& ShipInfo!=null)
			{
				sr=ShipInfo.MeshRenderer;
				defaultSkinMat = sr.sharedMaterial;
			}
			return sr;
		}
		set
		{
			sr = value;
		}
	}

    protected override void OnEnable()
    {
		base.OnEnable();
		// Subscribes and then syncs right away, so a gun id change made while the object was
		// disabled is still seen.
		Singleton<Account>.Instance.CurrentGunUpgradeId.OnChanged += OnGunUpgradeId;

        HubEvents.OnSailsSelected += HubEvents_OnSailsSelected;
        OnGunUpgradeId();
	}
	
	protected override void OnDisable()
    {
		base.OnDisable();
		// Unsubscribing here stops the singleton Account from calling into a disabled or destroyed
		// object.
		Singleton<Account>.Instance.CurrentGunUpgradeId.OnChanged -= OnGunUpgradeId;

        HubEvents.OnSailsSelected -= HubEvents_OnSailsSelected;
    }

	/// <summary>
	/// Runs UpdateGunSet only when the id differs from the stored one, then stores it, so repeated
	/// events with the same id do nothing.
	/// </summary>
	protected void OnGunUpgradeId()
	{
		if(_initialized)
		{
			if(gunId != Account.Instance.CurrentGunUpgradeId.Property)
			{
				UpdateGunSet();
			}
			
			gunId = Account.Instance.CurrentGunUpgradeId.Property;
		}
	}

	protected override void FixedUpdate()
    {
        // Rotation angles in degrees from nested slow cosines of Time.time. x stays within ±1.2
        // and y within ±1, and the rotation is set absolutely each step, so it never accumulates.
        float x = Mathf.Cos(Mathf.Cos(Time.time * 0.2f) * 2 + Mathf.Cos(Time.time * 0.2f)) * 1.2f;
        float y = Mathf.Cos(-Mathf.Cos(Time.time * 0.2f) * 2 + Mathf.Cos(Time.time * 0.1f));
        float z = Mathf.Cos(-Mathf.Cos(Time.time * 0.2f) * 2 + Mathf.Cos(Time.time * 0.1f));
        _transform.localRotation = Quaternion.Euler(new Vector3(x, y, 0));
        // Added rather than set, so the height follows the running sum of the cosine. With 50
        // fixed steps per second the ship rises about 0.75 units over each half cycle of roughly
        // 7.9 s, then sinks back.
        _transform.position += new Vector3(0, Mathf.Cos(Time.time * 0.4f) * 0.003f, 0);
    }
	
	/// <summary>
	/// Only records ShipID, prefab, Data and PlayerShipData and calls Load; the model itself is
	/// instantiated by the parameterless SpawnShip on the first OnSelect.
	/// </summary>
	public override void SpawnShip(string ID)
    {
        Database database = Singleton<Database>.Instance;

        Database.Ship ship = database.GetShip(ID);
        if (ship != null)
        {
            ShipID = ID;
            prefab = ship.Prefab;
            ShipObject shipObject = prefab.GetComponent<ShipObject>();
            if (shipObject != null)
            {
                Data = shipObject.ShipData;
            }
            // The as-cast gives null for ship data that is not PlayerShipData. In that case an
            // error is logged and PlayerShipData keeps its old value, although Data was already
            // replaced above.
            PlayerShipData playerShipData = shipObject != null ? shipObject.ShipData as PlayerShipData : null;
            if (playerShipData == null)
            {
                Debug.LogError("No ship data was found with ID: " + ID);
            }
            else
            {
                PlayerShipData = playerShipData;
                Load();
            }
        }
        else
        {
            Debug.LogError("No ship was found with ID: " + ID);
        }
    }

    /// <summary>
    /// Guards OnSelect so the model is instantiated only once. prefab is set by SpawnShip(string),
    /// which must run first.
    /// </summary>
    bool spawned;
    GameObject prefab;

    /// <summary>
    /// Order matters: gunId is recorded before the ship is built, and the default hull and skin
    /// materials are captured before a saved skin replaces the shared material, so defaultSkinMat
    /// stays the un-skinned one.
    /// </summary>
    public void SpawnShip()
    {
		fetchGunMaterial = true;
		gunId = Singleton<Account>.Instance.CurrentGunUpgradeId.Property;
		InstantiateShip(prefab);
        InitializeShip(prefab.GetComponent<ShipObject>());

        if (ShipInfo != null)
        {
            _defaultShipMaterial = ShipInfo.MeshRenderer.sharedMaterials;

            skinRenderer = ShipInfo.MeshRenderer;
            defaultSkinMat = skinRenderer.sharedMaterial;

            // An empty or "Default" skin id keeps the prefab's material, and so does an id that
            // GetSkin does not find.
            if (ShipInfo.MeshRenderer != null &&!string.IsNullOrEmpty(ShipSaveStats.SkinId)&& ShipSaveStats.SkinId != "Default")
            {
                Database.Skin skin = Singleton<Database>.Instance.GetSkin(ShipSaveStats.SkinId);

                if (skin != null)
                {
                    ShipInfo.MeshRenderer.sharedMaterial = skin.Material;
                }
            }

        }
        else
        {
            Debug.LogError("ShipInfo in " + Data.UIFriendlyName + " is NULL");
        }
    }

    /// <summary>
    /// Returns false only when ShipInfo demands a treasure and TreasureID is not in the account's
    /// collected list; a null ShipInfo counts as met.
    /// </summary>
    public bool TreasureRequirementMet()
    {

        if (ShipInfo != null && ShipInfo.TreasureRequirement)
        {
            if (Account.Instance.CollectedTreasures.Property.FindIndex(x => x == ShipInfo.TreasureID) == -1)
            {
                return false;
            }
        }
        return true;
    }

    protected void UpdateGunSet()
	{
       
	}

	protected override void SetRamming(Transform parent)
	{
		
	}

	/// <summary>
	/// Gives the same material to every MeshRenderer under every non-null gun of every fireable.
	/// Using sharedMaterial avoids creating a copy per renderer.
	/// </summary>
	protected void SetGunShader(Material mat)
	{
        foreach (Fireable comp in fireables)
        {
            foreach (Gun gun in comp.Guns)
            {
                if (gun != null)
                {
                    MeshRenderer[] rend = gun.GetComponentsInChildren<MeshRenderer>();

                    for (int x = 0; x < rend.Length; x++)
                    {
                        rend[x].sharedMaterial = mat;
                    }
                }
            }
        }
	}
    /// <summary>
    /// For Damage it puts the pulsing material on all guns or restores DefaultGunMaterial; for Hull
    /// it swaps the whole hull array. Speed and other slots change no materials but still reset the
    /// pulse timer.
    /// </summary>
    public void CreateNewSet(UpgradeSlotType slot,int level,bool selected)
    {
           
        switch (slot)
        {
            case UpgradeSlotType.Damage:
			SetGunShader(selected ? SeletedGunMaterial : DefaultGunMaterial);
				break;
			case UpgradeSlotType.Hull:
                SetShipShader(selected ? ShipSeletedMaterial : _defaultShipMaterial);
                break;
            case UpgradeSlotType.Speed:
                break;
            default:
                break;
        }
        timer = 0;
       
    }
    /// <summary>
    /// The first gun found gives its renderer's material, which Unity's .material returns as that
    /// renderer's own instance, as the default once per spawn. Every gun then gets that default.
    /// With no guns, DefaultGunMaterial is left unchanged.
    /// </summary>
    public void ResetAllMaterials()
    {
        foreach (Fireable comp in GetComponents<Fireable>())
        {
            foreach (Gun gun in comp.Guns)
            {
                if (fetchGunMaterial)
                {
                    DefaultGunMaterial = gun.GetComponentInChildren<MeshRenderer>().material;
                    fetchGunMaterial = false;
                }


				SetGunShader(DefaultGunMaterial);
            }
        }
    }

	protected void SetShipShader(Material[] mat)
	{
		// Skips the assignment when ShipInfo or the array is null, or when the same array
		// reference is already assigned.
		if(ShipInfo!=null&&mat!=null&&ShipInfo.MeshRenderer.sharedMaterials!=mat && ShipInfo.MeshRenderer.sharedMaterials != mat)
            ShipInfo.MeshRenderer.sharedMaterials = mat;
    }

    protected void SetSailMaterial(Material mat)
    {
        // A null material leaves every sail renderer as it is.
        if (mat != null)
        {
            foreach (Renderer renderer in _sails)
            {
                renderer.sharedMaterial = mat;
            }
        }
    }

    void HubEvents_OnSailsSelected()
    {
    }

	public override void ShipStatsChanged()
	{
		base.ShipStatsChanged();

		// Runs after the base update so skin changes in the saved stats reach the model.
		UpdateSails();
	}

	/// <summary>
	/// Reapplies the skin. A known skin id sets that skin's material, an empty or "Default" id
	/// restores defaultSkinMat, and an unknown id leaves the material unchanged.
	/// </summary>
	public void UpdateSails()
	{
        string sailID = ShipSaveStats.SailId;

        Database.Flag sail = Singleton<Database>.Instance.GetSail(sailID);

        Texture tex = null;

        if (skinRenderer != null)
        {
            if (!string.IsNullOrEmpty(ShipSaveStats.SkinId)&&ShipSaveStats.SkinId!="Default")
            {


                Database.Skin skin = Singleton<Database>.Instance.GetSkin(ShipSaveStats.SkinId);

                if (skin != null)
                {
                    skinRenderer.sharedMaterial = skin.Material;

                }
            }
            else
            {
                skinRenderer.sharedMaterial = defaultSkinMat;
            }
        }

        if (sail != null)
        {
            tex = sail.Texture;
        }
    }

	protected override void Update()
	{
		timer += Time.deltaTime;
		// blend = (cos(2·timer)+1)/4, which ranges from 0 to 0.5 with a period of π seconds. For
		// example, timer 0 gives 0.5 and timer ≈1.57 gives 0.
		float blend = ((Mathf.Cos(timer*2.0f)+1.0f)/2.0f)*0.5f;
		// Materials are written only once they have been built, so nothing happens before the
		// first highlight.
		if(_seletedGunMaterial!=null)
			_seletedGunMaterial.SetFloat("_blend", blend);
		
		if(_shiptMaterial!=null)
		{
			foreach(Material mat in _shiptMaterial)
			{
				mat.SetFloat("_blend", blend);
			}
		}
	}

    public void OnSelect(bool select, int index)
    {
		if(select)
		{
			// The zoom is applied only on select, but the first call spawns the ship whether
			// select is true or false.
			Account.Instance.CameraZoomDistance.Property = zoomDistance;
		}
        if (!spawned)
        {
            SpawnShip();
            spawned = true;
        }
    }
    public void OnDeselect()
    {
    }

    protected override GameObject GetGunForSlot(SlotType slot, bool controllable)
    {
        // Uses this ship's PlayerShipData, so SpawnShip(string) must have set it first.
        return GetGunForSlot(slot, PlayerShipData);
    }

    /// <summary>The gun prefab the garage shows in a slot of the ship; the battle's player ship takes the same.</summary>
    public static GameObject GetGunForSlot(SlotType slot, PlayerShipData data)
    {
		ShipDataObject.GunSlot gunSlot = data.GunSlots.Find(x => x.SlotType == slot);
        // index stays 0, so each three-way choice below takes its first name; for example, US_A1
        // gives "US_A1".
        int index = 0;
        string gunName = string.Empty;
        // Golden changes only the Jap_A1, Jap_B1, Jap_B2, Jap_C and Jap_D names. For example,
        // Jap_B2 gives "Jap_B2_Gold" when golden and "Jap_B1_V2" otherwise.
        bool golden =  data.Ability == PlayerShipData.SpecialAbility.Golden;

		switch(slot)
		{
			
			case SlotType.US_A1:
			{
                gunName = index == 0 ? "US_A1" : (index == 1 ? "US_A2" : "US_A3");
               
			}
			break;
            case SlotType.US_A2:
                {
                    gunName = index == 0 ? "US_A1_V2" : (index == 1 ? "US_A2_V2" : "US_A3_V2");
                }
                break;
            case SlotType.US_B:
			{
                gunName = index == 0 ? "US_B1" : (index == 1 ? "US_B2" : "US_B3");
			}
			break;
				
			case SlotType.US_C:
			{
                gunName = index == 0 ? "US_C1" : (index == 1 ? "US_C2" : "US_C3");

            }
            break;
			
			case SlotType.US_D:
			{
                gunName = "US_D";

            }
            break;
				
			case SlotType.Jap_A1:
			{
                if (!golden)
                {
                    gunName = index == 0 ? "Jap_A1" : (index == 1 ? "Jap_A2" : "Jap_A3");
                }
                else
                {
                    gunName = "Jap_A1_Gold";
                }
                
			}
			break;
            case SlotType.Jap_A2:
                {
                    gunName = index == 0 ? "Jap_A1_V2" : (index == 1 ? "Jap_A2_V2" : "Jap_A3_V2");
                }
				break;
            case SlotType.Jap_B1:
			{
                    if (!golden)
                    {
                        gunName = index == 0 ? "Jap_B1" : (index == 1 ? "Jap_B2" : "Jap_B3");
                    }
                    else
                    {
                        gunName = "Jap_B1_Gold";
                    }
                }
                break;
            case SlotType.Jap_B2:
			    {
                    if (!golden)
                    {
                        gunName = index == 0 ? "Jap_B1_V2" : (index == 1 ? "Jap_B2_V2" : "Jap_B3_V2");
                    }
                    else
                    {
                        gunName = "Jap_B2_Gold";
                    }
                }
				break;
			case SlotType.Jap_C:
			{
                    if (!golden)
                    {
                        gunName = index == 0 ? "Jap_C1" : (index == 1 ? "Jap_C2" : "Jap_C3");
                    }
                    else
                    {
                        gunName = "Jap_C1_Gold";
                    }
                }
                break;
			
			case SlotType.Jap_D:
			{
                    if (!golden)
                    {
                        gunName = "Jap_D";
                    }
                    else
                    {
                        gunName = "Jap_D_Gold";
                    }
                }
                break;
			
			case SlotType.Ger_A:
			{
                 gunName = "Ger_A";
			}
			break;
			
            
			case SlotType.Ger_B:
			{
                gunName = "Ger_B";
			}
			break;
				
			
			case SlotType.Ger_C:
			{
                gunName = "Ger_C";
			}
			break;
				
			default:
				break;
		}
        Debug.LogError("SET GUN BASED ON UPGRADE");
        // An unmatched slot leaves gunName empty, and that name is still looked up.
        return Singleton<Database>.Instance.GetGun(gunName).Prefab;
    }
}
