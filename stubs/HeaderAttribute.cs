// Stand-in for the Unity engine: an inspector heading; nothing is shown here.
namespace UnityEngine
{
    public class HeaderAttribute : System.Attribute
    {
        public HeaderAttribute(string p_Header)
        {
        }
    }
}
