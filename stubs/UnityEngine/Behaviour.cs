// Stand-in for Unity's engine (UnityEngine): components that can be enabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool on = true;

        public bool enabled
        {
            get { return on; }
            set
            {
                if (on != value)
                {
                    on = value;
                    if (this is MonoBehaviour mb)
                    {
                        Core.Sync(mb);
                    }
                }
            }
        }

        internal bool live => on && !destroyed && go.activeInHierarchy;
    }
}
