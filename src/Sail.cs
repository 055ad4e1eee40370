using UnityEngine;
using WelbeVel;

public class Sail : Flag
{
    public override void SetFlag()
    {
        // Enemy ships keep their current sail texture.
        if (characterShip != null && !(characterShip is Enemy))
        {

            string save = characterShip.ShipSaveStats.SailId;

            // A "Default" or empty id uses the default texture instead of a database lookup.
            if (save == "Default" || string.IsNullOrEmpty(save))
                mat.mainTexture = Default;
            else
                mat.mainTexture = Singleton<Database>.Instance.GetSail(save).Texture;

            rend.material = mat;
        }
    }
}
