// Stand-in for Unity's uGUI (UnityEngine.UI): the Text widget holds its text.
namespace UnityEngine.UI
{
    public class UIBehaviour : MonoBehaviour { }
    public abstract class Graphic : UIBehaviour { }
    public abstract class MaskableGraphic : Graphic { }
    public class Text : MaskableGraphic { public string text = ""; }
}
