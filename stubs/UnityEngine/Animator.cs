// Stand-in for Unity's engine (UnityEngine): animator without clips; it records the state it plays, moves its
// transform by the state's root motion and sends the host's animation events.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public string currentState { get; private set; }

        // Scales the root motion only; animation events keep the delays the host gave them.
        public float speed { get; set; } = 1f;

        public void Play(string stateName)
        {
            currentState = stateName;
            Core.animPending.RemoveAll(e => ReferenceEquals(e.animator, this));
            if (Core.animEvents.TryGetValue(stateName, out var events))
            {
                foreach ((string message, float delay) in events)
                {
                    Core.animPending.Add((this, message, Time.time + delay));
                }
            }
        }

        // The playing state's root motion, along world right, while the animator is enabled (in the physics step).
        internal void ApplyRootMotion()
        {
            if (live && currentState != null && Core.rootMotions.TryGetValue(currentState, out float distancePerSecond))
            {
                transform.position += Vector3.right * (speed * distancePerSecond * Time.deltaTime);
            }
        }
    }
}
