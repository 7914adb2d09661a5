// Stand-in for the Unity engine's text package (TMPro): the text a label shows.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text = "";
    }
}
