/*
 * Property attribute that stores a type and the name of a static member. The one-argument
 * constructor sets Type to null, and neither constructor assigns List, so it stays null.
 */
using System;
using UnityEngine;

/// <summary>
/// - Category: Custom PropertyAttribute
/// - Simple Usage:
///                  [StaticField(typeof(MyScript), "StaticVariableName")]
///                  private int StaticValue;
/// </summary>

public class StaticField : PropertyAttribute
{
    public string[] List {get; private set;}
    public Type Type {get; private set;}
    public string StaticName {get; private set;}

    public StaticField(Type _type, string _staticName)
    {
        this.Type = _type;
        this.StaticName = _staticName;
    }

    public StaticField(string _staticName)
    {
        this.Type = null;
        this.StaticName = _staticName;
    }
}
