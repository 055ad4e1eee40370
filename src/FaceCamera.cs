/*
 * Each frame, turns this object to look at the main camera, if there is one.
 */
using UnityEngine;

public class FaceCamera : MonoBehaviour {

    void Update()
    {
        if(Camera.main != null)
            transform.LookAt(Camera.main.transform.position);
    }

}
