using System.Reflection;
using System;
using System.Collections.Generic;

/// <summary>
/// A library of helper methods for .net reflection.
/// </summary>
public static class ReflectionHelpers
{
    /// <summary>
    /// Given an App Domain, returns all Types that are defined as
    /// subclasses of the given type.
    /// 
    /// Example: 
    /// AppDomain.CurrentDomain.GetAllDerivedTypes(typeof(UnityEngine.UI.Toggle)
    /// </summary>
    /// <param name="aAppDomain">AppDomain to search.</param>
    /// <param name="aType">The ancestor Type</param>
    /// <returns></returns>
    public static Type[] GetAllDerivedTypes(this AppDomain aAppDomain, Type aType)
    {
        var result = new List<Type>();
        var assemblies = aAppDomain.GetAssemblies();
        foreach (var assembly in assemblies)
        {
            // GetTypes throws ReflectionTypeLoadException if any type in that assembly fails to
            // load.
            var types = assembly.GetTypes();
            foreach (var type in types)
            {
                // IsSubclassOf is false for aType itself and for interfaces it implements; only
                // class inheritance counts.
                if (type.IsSubclassOf(aType))
                    result.Add(type);
            }
        }
        return result.ToArray();
    }
}
