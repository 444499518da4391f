/*
 * Invisible UI graphic: every mesh it builds is cleared, yet as a MaskableGraphic it can still
 * catch raycasts.
 */
namespace UnityEngine.UI
{
    public class Empty4Raycast : MaskableGraphic
    {
        protected Empty4Raycast()
        {
            useLegacyMeshGeneration = false;
        }
        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();
        }
    }
}
