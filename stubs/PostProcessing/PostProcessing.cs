// Stand-in for Unity's post-processing stack (PostProcessLayer, PostProcessVolume): components as data,
// no effect is rendered.
namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessLayer : MonoBehaviour
    {
    }

    public class PostProcessVolume : MonoBehaviour
    {
        public float weight = 1f;
    }
}
