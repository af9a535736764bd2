// Stand-in for UnityEngine.Handheld, QualitySettings, Gizmos, WWWForm and TextAnchor: device and
// editor calls that do nothing here, and a form that keeps the files added to it.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public static class Handheld
    {
        public static void StartActivityIndicator() { }
        public static void StopActivityIndicator() { }
    }

    public sealed class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public sealed class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public sealed class WWWForm
    {
        readonly Dictionary<string, (byte[] contents, string fileName)> m_Files = new Dictionary<string, (byte[], string)>();

        public void AddBinaryData(string fieldName, byte[] contents, string fileName) => m_Files[fieldName] = (contents, fileName);

        // Stand-in read-back: the bytes added under a field name (null if none).
        public byte[] GetBinaryData(string fieldName) => m_Files.TryGetValue(fieldName, out var f) ? f.contents : null;
    }
}
