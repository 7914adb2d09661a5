// Stand-in for the Unity engine: an inspector slider range; nothing is shown here.
namespace UnityEngine
{
    public class RangeAttribute : System.Attribute
    {
        public RangeAttribute(float p_Min, float p_Max)
        {
        }
    }
}
