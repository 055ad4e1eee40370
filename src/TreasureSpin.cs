using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turning preview of a found treasure on the treasure book's page.
/// </summary>
public class TreasureSpin : MonoBehaviour
{
	public Image TreasureImage;
	public float DegreesPerSecond = 45f;

	/// <summary>
	/// Shows the treasure's reward picture, turning from the front again.
	/// </summary>
	public void SetTreasure(TreasureID treasureID)
	{
		TreasureImage.sprite = Database.Instance.GetTreasureQuest(treasureID).TreasureData.RewardSprite;
		transform.localRotation = Quaternion.identity;
	}

	private void Update()
	{
		transform.Rotate(new Vector3(0f, DegreesPerSecond * Time.deltaTime, 0f));
	}
}
