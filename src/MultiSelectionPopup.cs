using UnityEngine;
using System;

#if UNITY_EDITOR
using UnityEditor;
#endif
/// <summary>
/// - Category: Custom PropertyAttribute
/// - Simple Usage:
///                  [MultiSelectionPopup("myList", "FirstElement", "SecondElement")]
///                  public string PopupList;
/// - Advance Usage
///     Providing a method that need to return an array of string to be use as the list, see 3 examples below:
///
///     In the same script:
///                      [MultiSelectionPopup(typeof(MyScriptData), "MyMethodName")]
///                      public string MethodPopupList;
/// 
///     Outside the script:
///                      [MultiSelectionPopup(typeof(PropertyDrawersHelper), "GetNameMaterial")]
///                      public string MethodPopupList;
/// 
///     Using the general helper inside the associated file:
///                      [MultiSelectionPopup("GetNameMaterial")]
///                      public string MethodPopupList;
///
///
/// If you would like to enable multi selection, simple add 2 extra string in the parameter; the flag and the second list:
///                     [MultiSelectionPopup("From simple list", "flag1", "flag2", "flag3", "flag4", "First Method Selection", "Second Method Selection")]
///                     [MultiSelectionPopup("MyMethodName", "FlagName", "SecondMethodName")]
/// </summary>
public class MultiSelectionPopup : PropertyAttribute
{
    public delegate string[] GetStringList();

    public string[] List { get; private set; }
    public Type Type { get; private set; }
    public string MethodName { get; private set; }
    public string FlagsName { get; private set; }
    public string ListName { get; private set; }

    public MultiSelectionPopup(string _listName ,params string[] _list)
    {
        this.List = _list;
        this.ListName = _listName;
    }

    public MultiSelectionPopup(Type _type, string _methodName, string _flagsName, string _listName)
    {
        this.Type = _type;
        this.MethodName = _methodName;
        this.FlagsName = _flagsName;
        this.ListName = _listName;
    }

    public MultiSelectionPopup(string _methodName, string _flagsName, string _listName)
    {
        this.Type = typeof(PropertyDrawersHelper);
        this.MethodName = _methodName;
        this.FlagsName = _flagsName;
        this.ListName = _listName;
    }
}
