using UnityEngine;
using WelbeVel;

/// <summary>
/// Sits on a flag of a ship model: shows the flag saved for the ship that carries it on the
/// renderer, or the Default texture, and again whenever the ship's stats change.
/// </summary>
public class Flag : MonoBehaviour
{
    public Renderer rend;
    public Texture Default;

    protected CharacterShip characterShip;
    protected Material mat;

    protected virtual void Start()
    {
        characterShip = GetComponentInParent<CharacterShip>();
        mat = rend.material;

        if (characterShip != null)
        {
            characterShip.OnShipStatsChanged += SetFlag;
        }
        SetFlag();
    }

    protected virtual void OnDestroy()
    {
        if (characterShip != null)
        {
            characterShip.OnShipStatsChanged -= SetFlag;
        }
    }

    public virtual void SetFlag()
    {
        if (characterShip != null && characterShip.ShipSaveStats != null)
        {
            Database.Flag flag = Singleton<Database>.Instance.GetFlag(characterShip.ShipSaveStats.FlagId);
            mat.mainTexture = flag != null ? flag.Texture : Default;
            rend.material = mat;
        }
    }
}
