/*
 * A component that also runs in the editor and holds a list of key type names.
 */
using UnityEngine;
using WelbeVel;

[ExecuteInEditMode]
public class SlotAndKeyEditorManager : MonoBehaviour
{
    public string[] KeyTypes;
}
