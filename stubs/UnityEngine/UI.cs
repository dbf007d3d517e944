// Stand-in for UnityEngine.UI (Unity cannot be had here): InputField, whose text the host types into
// once the game has selected it (InputField.focused).
namespace UnityEngine.UI
{
    public class InputField : MonoBehaviour
    {
        public static InputField focused;
        string _text = "";

        public string text { get => _text; set => _text = value ?? ""; }
        public void Select() => focused = this;
    }
}
