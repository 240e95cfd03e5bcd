// Stand-in for TextMeshPro: the UI text component, whose text the game's scripts set.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text { get; set; } = "";
    }
}
