// Stand-in for UnityEngine's Animator: parameters stored, no clips; the animation events that the host registers
// (AddEvent) call their method with SendMessage once their trigger or bool has been set and their delay has passed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0, UnscaledTime = 2 }

    public class Animator : Behaviour
    {
        [Serializable] sealed class Event { public string trigger, method; public float delay; }

        List<Event> _events = new List<Event>();
        Dictionary<string, float> _parameters = new Dictionary<string, float>();
        List<KeyValuePair<double, string>> _due = new List<KeyValuePair<double, string>>();

        /// <summary>UnscaledTime: the events' delays run in unscaled time (for animations that play while the game is paused).</summary>
        public AnimatorUpdateMode updateMode { get; set; }

        /// <summary>Host side: when <paramref name="trigger"/> is set (or a bool of that name turns true), after <paramref name="delay"/>
        /// seconds <c>gameObject.SendMessage(method)</c>, as a clip's animation event would. The trigger "" is the default
        /// state: its events run each time the animator is enabled.</summary>
        public void AddEvent(string trigger, float delay, string method) => _events.Add(new Event { trigger = trigger, delay = delay, method = method });

        /// <summary>Called by the lifecycle when the animator is added active or its object becomes active: it starts over in the default state.</summary>
        internal void OnEnable() { _due.Clear(); Fire(""); }
        public void SetTrigger(string name) { _parameters[name] = 1; Fire(name); }
        public void ResetTrigger(string name) => _parameters.Remove(name);
        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            _parameters[name] = value ? 1 : 0;
            if (value && !was) Fire(name);
        }
        public bool GetBool(string name) => _parameters.TryGetValue(name, out var v) && v != 0;
        public void SetFloat(string name, float value) => _parameters[name] = value;
        public void SetInteger(string name, int value) => _parameters[name] = value;

        double Clock => updateMode == AnimatorUpdateMode.UnscaledTime ? Time._unscaledTime : Time._time;

        void Fire(string name)
        {
            if (!isActiveAndEnabled || gameObject._isPrefab) return;
            foreach (var e in _events) if (e.trigger == name) _due.Add(new KeyValuePair<double, string>(Clock + e.delay - 1e-6, e.method));
        }

        /// <summary>Each frame: the events now due; an animator switched off drops its pending ones.</summary>
        internal void FireDueEvents()
        {
            if (!isActiveAndEnabled) { _due.Clear(); return; }
            var now = _due.FindAll(d => d.Key <= Clock);
            _due.RemoveAll(d => d.Key <= Clock);
            foreach (var d in now) if (this) gameObject.SendMessage(d.Value);
        }
    }
}
