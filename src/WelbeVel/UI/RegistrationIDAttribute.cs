using UnityEngine;
using System;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace WelbeVel.UI
{
    public class RegistrationIDAttribute : PropertyAttribute
    {
        public SearchType SearchType { get; set; }
        public Type Type { get; private set; }
        public string Tag { get; private set; }
        public string Name { get; private set; }
        public string MethodName { get; private set; }

        public RegistrationIDAttribute()
        {}

        public RegistrationIDAttribute(Type p_type, string p_methodName)
        {
            SearchType = SearchType.ByType;
            Type = p_type;
            MethodName = p_methodName;
        }

        public RegistrationIDAttribute(string p_tag, Type p_type, string p_methodName)
        {
            SearchType = SearchType.ByTag;
            Tag = p_tag;
            Type = p_type;
            MethodName = p_methodName;
        }

        public RegistrationIDAttribute(string p_name, string p_tag, Type p_type, string p_methodName)
        {
            SearchType = SearchType.ByName;
            Name = p_name;
            Tag = p_tag;
            Type = p_type;
            MethodName = p_methodName;
        }
    }
    
}
