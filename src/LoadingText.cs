using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingText : MonoBehaviour
{
	public Text textComponent;
	protected string text;

	public float waitTime = 2f;

	/// <summary>
	/// This is the initial function that is called when the object is created in the scene.
	/// Here we assign our Text component to a variable, so we can access it later in the script.
	/// </summary>
	public void Start() {

		// The base text is captured once here. Each dot step writes over any later change to
		// textComponent.text.
		text = textComponent.text; // assign our Text component to a variable.

		StartCoroutine(loadingTextEffect(waitTime));	// call the loading text coroutine and pass in waitTime (2 by default) for the wait timer.
	}

	/// <summary>
	/// This function contains our coroutine code for the continually apending text from 1 to 3 periods.
	/// It takes in a single parameter in the format of a float. We name it waitTime in this function,
	/// but in the coroutine function call above, we pass in the waitTime field.
	/// </summary>
	/// <param name="waitTime"></param>
	/// <returns></returns>
	private IEnumerator loadingTextEffect(float waitTime) {

		// One cycle shows one, two, then three dots for waitTime seconds each, 6 seconds in all by default.
		// WaitForSeconds uses scaled time, so the dots stop moving while the time scale is 0.
		textComponent.text = text + ".";	// apend a single period to the end of our text component.
		yield return new WaitForSeconds(waitTime);	// wait for our waitTime time (2 seconds by default). This pauses the coroutine until those 2 seconds have passed.

		textComponent.text = text + "..";	// once the 2 seconds have passed, the code continues to run. Apend 2 periods to the end of the sentense.
		yield return new WaitForSeconds(waitTime);

		textComponent.text = text + "...";
		yield return new WaitForSeconds(waitTime);

		// Each cycle starts a new coroutine rather than looping inside this one.
		StartCoroutine(loadingTextEffect(waitTime));	// restart the whole process again.
	}

}
