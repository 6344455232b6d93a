// Stand-in for the Universal Render Pipeline's 2D light (not a renderer): it keeps whether it is
// enabled and its four-point shape, and lights nothing.
namespace UnityEngine.Experimental.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public Vector3[] shapePath { get; } = new Vector3[4];
    }
}
