/*
 * Abstract generic subclass of SlotSelect<T> that adds no members of its own.
 */
using UnityEngine;
using WelbeVel.UI.SK;


namespace WelbeVel.UI.SK
{
    public abstract class ItemSlot<T>:SlotSelect<T>
    {

    }
}
