using System.Collections.Generic;
using WelbeVel;

/// <summary>
/// The power-ups that are active in this run.
/// </summary>
public class PowerUpsManager : Singleton<PowerUpsManager>
{
	public List<PowerUpType> ActivePowerUps = new List<PowerUpType>();

	public bool HasActivePowerUp(PowerUpType type)
	{
		return ActivePowerUps.Contains(type);
	}
}
