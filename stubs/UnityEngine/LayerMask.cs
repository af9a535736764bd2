// Stand-in for UnityEngine.LayerMask with the project's layer table.
namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>
        /// Fixed names here; Unity reads layer names from the project settings.
        /// </summary>
        static readonly string[] s_Names = new string[32];
        static LayerMask()
        {
            s_Names[0] = "Default"; s_Names[1] = "TransparentFX"; s_Names[2] = "Ignore Raycast"; s_Names[4] = "Water";
            s_Names[5] = "UI"; s_Names[8] = "LoadingScene"; s_Names[9] = "NoCollision";
        }
        int m_Mask;
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static int NameToLayer(string layerName) => System.Array.IndexOf(s_Names, layerName);
        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? s_Names[layer] ?? "" : "";
    }
}
