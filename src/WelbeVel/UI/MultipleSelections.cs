using System;

namespace WelbeVel.UI
{
    /// <summary>
    /// The selections that a click on the slot-and-key background clears; set in the Inspector.
    /// </summary>
    [Serializable]
    public class MultipleSelections
    {
    }
}
