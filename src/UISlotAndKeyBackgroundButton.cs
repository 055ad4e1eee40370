/*
 * Extends UIButton with fields for a click count and a maximum gap between clicks, plus click
 * tracking.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;


public class UISlotAndKeyBackgroundButton : UIButton
{

    public int ClicksToDeselect = 1;

    public float InBetweenClickMaxTime = 0.5f;

    public MultipleSelections MultiDeselections;
    int clicks;

    float timeWhenClicked;
}
