/*
 * Gradient is a UI mesh effect that tints each vertex by its height. It blends from bottomColor at
 * the lowest vertex to topColor at the highest, and multiplies the result into the vertex's
 * existing colour.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect
{
    [SerializeField]
    private Color32 topColor = Color.white;
    [SerializeField]
    private Color32 bottomColor = Color.black;
    
    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
        {
            return;
        }

        // The vertices are read as a flat triangle stream, changed in place, and written back as
        // triangles. Clearing first stops the old geometry from staying alongside the new.
        var vertexList = new List<UIVertex>();
        vh.GetUIVertexStream(vertexList);

        ModifyVertices(vertexList);

        vh.Clear();
        vh.AddUIVertexTriangleStream(vertexList);
    }

    public void ModifyVertices(List<UIVertex> vertexList)
    {
        if (!IsActive())
        {
            return;
        }

        // The bounds start at opposite extremes, so the first vertex sets both of them.
        float bottomY = float.MaxValue;
        float topY = float.MinValue;

        for (int i = 0; i < vertexList.Count; i++)
        {
            UIVertex uiVertex = vertexList[i];
            var y = uiVertex.position.y;

            if (y > topY)
            {
                topY = y;
            }
            if (y < bottomY)
            {
                bottomY = y;
            }
        }

        float height = topY - bottomY;

        for (int i = 0; i < vertexList.Count; i++)
        {
            var uiVertex = vertexList[i];

            // The lerp factor runs from 0 at bottomY to 1 at topY. For example, a white vertex
            // halfway up a white-to-black gradient comes out mid grey.
            var color = (Color)uiVertex.color * Color32.Lerp(bottomColor, topColor, (uiVertex.position.y - bottomY) / height);

            // This scales the 0–1 float channels back to bytes, cutting off any fraction.
            uiVertex.color = new Color32((byte)(color.r * 255), (byte)(color.g * 255), (byte)(color.b * 255), (byte)(color.a * 255));
            vertexList[i] = uiVertex;
        }
    }
}
