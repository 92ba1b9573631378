// Stand-in for the Unity engine (UnityEngine): GUIUtility, the pivot helpers that change GUI.matrix.
namespace UnityEngine
{
    /// <summary>
    /// Prepends a scale or z-rotation about the pivot to GUI.matrix, with the pivot first shifted
    /// out of the current group.
    /// </summary>
    public static class GUIUtility
    {
        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) => AroundPivot(Quaternion.identity, new Vector3(scale.x, scale.y, 1f), pivotPoint);
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint) => AroundPivot(Quaternion.Euler(0f, 0f, angle), Vector3.one, pivotPoint);

        static void AroundPivot(Quaternion rotation, Vector3 scale, Vector2 pivotPoint)
        {
            Vector3 pivot = GUI.Unclip(pivotPoint);
            GUI.matrix = Matrix4x4.TRS(pivot, rotation, scale) * Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one) * GUI.matrix;
        }
    }
}
