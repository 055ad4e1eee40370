/*
 * Forwards the clicks of its two UIButtons to the OnLockedClick and OnTreasureClick delegates,
 * passing itself so a listener such as TreasureInfoUI knows which treasure was picked. Awake
 * clears any existing onClick listeners before adding its own, and OnDestroy clears them again.
 */
using WelbeVel.UI;
using UnityEngine;
using UnityEngine.UI;

public class TreasureButton : MonoBehaviour 
{
	public EventManager.GenericDelegate<TreasureButton> OnLockedClick;
	public EventManager.GenericDelegate<TreasureButton> OnTreasureClick;
	public TreasureID TreasureID;
	public UIButton LockedButton;
	public UIButton MapButton;
	public Image TreasureImage;
	public GameObject TreasureFoundIcon;
	public GameObject SelectedImage;

	#region Unity Functions
	private void Awake()
	{
		LockedButton.onClick.RemoveAllListeners();
		MapButton.onClick.RemoveAllListeners();
		LockedButton.onClick.AddListener(OnLockedButtonClick);
		MapButton.onClick.AddListener(OnTreasureButtonClick);
	}

	private void OnDestroy()
	{
		LockedButton.onClick.RemoveAllListeners();
		MapButton.onClick.RemoveAllListeners();
	}
	#endregion Unity Functions

	#region Auxiliary Functions
	private void OnLockedButtonClick()
	{
		if (OnLockedClick != null) OnLockedClick(this);
	}

	private void OnTreasureButtonClick()
	{
		if (OnTreasureClick != null) OnTreasureClick(this);
	}

	#endregion Auxiliary Functions
}
