using System;
using UnityEngine;

namespace Dalmevan.Sauce.Internal
{
    public static class ExponentialBackoff
    {
        private const float MaxDelay = 64f;

        public static ExpBackoff CreateExpBackoff(Action action, string tag)
        {
            return new ExpBackoff(action, tag);
        }

        /// <summary>
        /// Runs an action again and again with growing delays: the first Start after a Reset runs it
        /// at once, the next ones wait 1 s, 2 s, 4 s... up to MaxDelay.
        /// </summary>
        public class ExpBackoff
        {
            private readonly Action _action;
            private readonly string _tag;
            private int _attempts;

            public ExpBackoff(Action action, string tag)
            {
                _action = action;
                _tag = tag;
            }

            public void Start()
            {
                float delay = _attempts == 0 ? 0 : Mathf.Min(Mathf.Pow(2, _attempts - 1), MaxDelay);
                // Counted before the action runs, so a Reset from inside it holds.
                _attempts++;
                if (delay == 0)
                {
                    _action();
                    return;
                }
                DalmevanLog.Log(_tag, "Retrying in " + delay + " s (attempt " + _attempts + ")");
                DalmevanSauceBehaviour.InvokeAfter(_action, delay);
            }

            public void Reset()
            {
                _attempts = 0;
            }
        }
    }
}
