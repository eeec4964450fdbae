// Stand-in for Unity's Animator: no animation is played; the parameters set on it are kept for the host to show.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        /// <summary>Every parameter set so far (bool, int; a trigger stays true).</summary>
        public IEnumerable<KeyValuePair<string, object>> Parameters => parameters;

        public void SetBool(string name, bool value) => parameters[name] = value;

        public void SetInteger(string name, int value) => parameters[name] = value;

        public void SetTrigger(string name) => parameters[name] = true;
    }
}
