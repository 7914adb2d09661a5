// Stand-in for the Unity engine (UnityEngine.UI): a UI bar's value and maximum.
namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        public float maxValue = 1;
        public float value;
    }
}
