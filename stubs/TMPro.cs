// Stand-in for TextMeshPro (TMPro): a UI text component that only holds its text.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
    }
}
