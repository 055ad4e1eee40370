using UnityEngine;

/// <summary>
/// Declaring Update, even empty, makes Unity call it every frame.
/// </summary>
public class TestItem : KeyItem
{

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
