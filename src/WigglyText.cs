using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class WigglyText : MonoBehaviour
{
    public TMP_Text message;
    public float wiggleHeight; // don't use over 15
    public AnimationCurve wiggleCurve;

    public bool startWiggling = false;

    bool wiggling = false;

    private void OnEnable()
    {
        if (startWiggling)
        {
            StartWiggling();
        }
    }

    public void StartWiggling()
    {
        wiggling = true;
        // Each call starts another coroutine. StopWiggling ends them all at their next loop check.
        StartCoroutine(WiggleRoutine());
    }

    public void StopWiggling()
    {
        wiggling = false;
    }

    IEnumerator WiggleRoutine()
    {
        float tTime = 0f; // t is the alpha for the interpolation

        while (wiggling)
        {
            message.ForceMeshUpdate();

            tTime += Time.deltaTime;
            // tTime wraps every second, so one wave cycle takes one second.
            if (tTime > 1f)
            {
                tTime -= 1f;
            }

            int count = message.textInfo.characterCount;
            
            for (int i = 0; i < count; i++)
            {
                TMP_CharacterInfo curChar = message.textInfo.characterInfo[i];
                // Spaces have no quad of their own.
                if (!curChar.isVisible) continue;

                // Letter i is shifted i/n through the cycle. With 10 letters, letter 3 is 0.3
                // ahead.
                float letterAlpha = (float)(i) / message.text.Length;
                float alphaVal = tTime + letterAlpha;

                // tTime is at most 1 and letterAlpha is below 1, so one subtraction keeps the
                // value within 0 to 1.
                if (alphaVal > 1f)
                {
                    alphaVal -= 1f;
                }

                float y = wiggleCurve.Evaluate(alphaVal) * wiggleHeight;
                Vector3 offset = new Vector3(0f, y);

                // The quad's corners go into the mesh, offset from where the layout put them.
                Vector3[] vertices = message.textInfo.meshInfo[curChar.materialReferenceIndex].vertices;
                vertices[curChar.vertexIndex] = curChar.vertex_BL.position + offset;
                vertices[curChar.vertexIndex + 1] = curChar.vertex_TL.position + offset;
                vertices[curChar.vertexIndex + 2] = curChar.vertex_TR.position + offset;
                vertices[curChar.vertexIndex + 3] = curChar.vertex_BR.position + offset;
            }
            message.UpdateVertexData();

            // Waiting after the changes, not after ForceMeshUpdate, lets the frame show them.
            yield return null;
        }
    }
}
