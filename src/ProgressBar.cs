/*
 * Mirrors the LoadingScreen on the same GameObject each frame by filling Bar with its progress and
 * writing that progress to Text as a whole percentage.
 */
using WelbeVel.LoadingScreen;
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
	public Image Bar;
	public Text Text;
	LoadingScreen ls;
	void Start ()
	{
		ls = GetComponent<LoadingScreen>();
	}

	void Update()
	{
		if (Bar != null)
		{
			Bar.fillAmount = ls.Progress;
		}

		if (Text != null)
		{
			// The cast truncates, so a progress of 0.456 becomes 45.6, then 45, and shows as
			// "45%".
			Text.text = ((int) (ls.Progress * 100)) + "%";
		}
	}
}
