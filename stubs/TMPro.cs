// Stand-in for TextMesh Pro's text component (TMPro): text and colour, and per-character info laid
// out by ForceMeshUpdate: each visible character a unit quad in a row, its corners also in the
// mesh's vertex list, which holds until the next ForceMeshUpdate. Nothing is drawn. Plain
// stand-in, not the package's code.
using System.Collections.Generic;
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
            var vertices = new List<Vector3>();
            for (int i = 0; i < text.Length; i++)
            {
                ref TMP_CharacterInfo info = ref textInfo.characterInfo[i];
                info.isVisible = !char.IsWhiteSpace(text[i]);
                info.vertexIndex = vertices.Count;
                info.vertex_BL.position = new Vector3(i, 0);
                info.vertex_TL.position = new Vector3(i, 1);
                info.vertex_TR.position = new Vector3(i + 1, 1);
                info.vertex_BR.position = new Vector3(i + 1, 0);
                if (info.isVisible)
                    vertices.AddRange(new[] { info.vertex_BL.position, info.vertex_TL.position, info.vertex_TR.position, info.vertex_BR.position });
            }
            textInfo.meshInfo = new[] { new TMP_MeshInfo { vertices = vertices.ToArray() } };
        }

        /// <summary>Would push the changed vertices to the drawn mesh; nothing is drawn here.</summary>
        public void UpdateVertexData() { }
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_MeshInfo[] meshInfo = { new TMP_MeshInfo { vertices = new Vector3[0] } };
    }

    public struct TMP_MeshInfo
    {
        public Vector3[] vertices;
    }

    public struct TMP_CharacterInfo
    {
        public bool isVisible;
        public int materialReferenceIndex, vertexIndex;
        public TMP_Vertex vertex_BL, vertex_BR, vertex_TL, vertex_TR;
    }

    public struct TMP_Vertex
    {
        public Vector3 position;
    }
}
