// Stand-in for Unity's engine (UnityEngine): animator without clips; it records the state it plays and sends the host's animation events.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public string currentState { get; private set; }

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
    }
}
