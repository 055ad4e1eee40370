using System;
using UnityEngine;

/// <summary>
/// Example Printing an Enum with Multi Mask
/// public EnumExample eExample;
/// eExample.HasFlag(EnumExample.flag1);
/// eExample.HasFlag(EnumExample.flag1 | EnumExample.flag2);
///
/// [Flags]
///   public enum EnumExample
///   {
///        flag1 = 1 << 0,
///        flag2 = 1 << 1,
///        flag3 = 1 << 2,
///        flag4 = 1 << 3,
///        flag5 = 1 << 5,
///        flag6 = 1 << 6,
///        flag7 = 1 << 7
///    }
/// </summary>
public class EnumFlagAttribute : PropertyAttribute
{
    /// <summary>
    /// Optional name. The parameterless constructor leaves it null.
    /// </summary>
    public string enumName;

    public EnumFlagAttribute() { }

    public EnumFlagAttribute(string name)
    {
        enumName = name;
    }
}
