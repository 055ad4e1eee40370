/*
 * For non-Enemy ships, sets the flag material's texture to the ship's saved sail. An id that is
 * "Default" or empty uses the Default texture instead.
 */
using UnityEngine;
using WelbeVel;

public class Sail : Flag
{
    public override void SetFlag()
    {
        if (characterShip != null && !(characterShip is Enemy))
        {

            string sailId = characterShip.ShipSaveStats.SailId;

            if (sailId == "Default" || string.IsNullOrEmpty(sailId))
                mat.mainTexture = Default;
            else
                mat.mainTexture = Singleton<Database>.Instance.GetSail(sailId).Texture;

            rend.material = mat;
        }
    }
}
