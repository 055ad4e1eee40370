// Stand-in for Behavior Designer (BehaviorDesigner.Runtime): the behaviour tree component, the external
// tree asset it can run and the shared variables its tasks read by name. The trees themselves are
// editor assets and are not run here: the component keeps whether it runs, which external tree it
// runs and the values of its variables.
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    /// <summary>A tree asset that a BehaviorTree can run in place of its own.</summary>
    public class ExternalBehaviorTree : ScriptableObject
    {
    }

    /// <summary>A variable of a tree, shared by its tasks.</summary>
    public class SharedVariable
    {
        object m_Value;

        public object GetValue() { return m_Value; }
        public void SetValue(object value) { m_Value = value; }
    }

    public class SharedGameObject : SharedVariable
    {
        public GameObject Value
        {
            get { return (GameObject)GetValue(); }
            set { SetValue(value); }
        }
    }

    public class BehaviorTree : MonoBehaviour
    {
        readonly Dictionary<string, SharedVariable> m_Variables = new Dictionary<string, SharedVariable>();

        public ExternalBehaviorTree ExternalBehavior { get; set; }

        public SharedVariable GetVariable(string name)
        {
            SharedVariable variable;
            m_Variables.TryGetValue(name, out variable);
            return variable;
        }

        public void SetVariable(string name, SharedVariable item)
        {
            m_Variables[name] = item;
        }

        /// <summary>Sets the value of the variable of that name, which is made when the tree has none.</summary>
        public void SetVariableValue(string name, object value)
        {
            if (GetVariable(name) == null)
                SetVariable(name, new SharedVariable());
            GetVariable(name).SetValue(value);
        }
    }
}
