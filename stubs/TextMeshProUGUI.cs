// Stand-in for the Unity engine's text package (TMPro): a UI text label.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
