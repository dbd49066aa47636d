// Stand-in for TextMesh Pro's text component (TMPro): text and colour, and per-character info
// counted by ForceMeshUpdate. Nothing is drawn. Plain stand-in, not the package's code.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
        public TMP_TextInfo textInfo { get; } = new TMP_TextInfo();

        public void ForceMeshUpdate()
        {
            textInfo.characterCount = text.Length;
            textInfo.characterInfo = new TMP_CharacterInfo[text.Length];
        }
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
    }

    public struct TMP_CharacterInfo
    {
        public TMP_Vertex vertex_BL, vertex_BR, vertex_TL, vertex_TR;
    }

    public struct TMP_Vertex
    {
        public Vector3 position;
    }
}
