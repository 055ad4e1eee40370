using UnityEngine;

namespace WelbeVel
{
    /// <summary>
    /// A part of a menu that shows an item of type T, such as a pooled list element.
    /// </summary>
    public class MenuPart<T> : MonoBehaviour
    {
    }
}
