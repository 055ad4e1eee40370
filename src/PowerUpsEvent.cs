/*
 * While enabled, forwards EventManager's special click and special use events to UnityEvents set
 * in the inspector that carry the special type.
 */
using UnityEngine;
using UnityEngine.Events;

public class PowerUpsEvent : MonoBehaviour
{
    [System.Serializable]
    public class SpecialUnityEvent : UnityEvent<SpecialType> { }

    public SpecialUnityEvent OnUse;
    public SpecialUnityEvent OnClick;

    void OnEnable()
    {
        EventManager.OnSpecialClick += OnSpecialClicked;
        EventManager.OnSpecialUsed += OnSpecialUsed;
    }

    void OnDisable()
    {
        EventManager.OnSpecialClick -= OnSpecialClicked;
        EventManager.OnSpecialUsed -= OnSpecialUsed;
    }

    /// <summary>
    /// Calls with an amount of zero or less are dropped, and the amount itself is not passed on.
    /// </summary>
    void OnSpecialUsed(SpecialType item, int amount)
    {
        if (amount > 0 && OnUse != null)
        {
            OnUse.Invoke(item);
        }
    }

    void OnSpecialClicked(SpecialType item, int amount)
    {
        if (amount > 0 && OnClick != null)
        {
            OnClick.Invoke(item);
        }
    }
}
