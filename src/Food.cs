/*
 * Food and its subclass Apple add no members to UIKeyAdvanced.
 */
using UnityEngine;
using WelbeVel.UI;

public class Apple : Food
{
}
public class Food : UIKeyAdvanced
{
 
}
