// Stand-in for the BoundBoxes plugin's BoundBoxes_BoundBox (global namespace). Not the vendor's code: a plain
// stand-in written from the scripts' calls. The real one draws a frame around its object; this one is empty.
public class BoundBoxes_BoundBox : UnityEngine.MonoBehaviour
{
}
