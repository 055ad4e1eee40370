using UnityEngine;
using WelbeVel;

public class QuickTestScript : MonoBehaviour
{

    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    /// <summary>
    /// The last sibling is drawn last by Unity UI, so this object ends up above its siblings.
    /// </summary>
    public void ChangePriorirty()
    {
        this.transform.SetAsLastSibling();
    }

}
