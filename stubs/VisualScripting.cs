// Stand-in for Unity's Visual Scripting package (Unity.VisualScripting): the IsDestroyed extension.
namespace Unity.VisualScripting
{
    public static class UnityObjectUtility
    {
        /// <summary>True for an object that was destroyed, which compares equal to null.</summary>
        public static bool IsDestroyed(this UnityEngine.Object target) => target is not null && target == null;
    }
}
