/*
 * Holds a faction choice and a flag for the inspector, with no behaviour of its own.
 */
using UnityEngine;

namespace MissionMap
{
    public class RandomNameTest : MonoBehaviour {

        public FactionType FactionType;
        public bool GenerateName;
    }
}
