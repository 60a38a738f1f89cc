/*
 * Draws an eight-direction outline by calling ApplyShadow once for every neighbouring offset,
 * skipping the centre.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Outline8 : ModifiedShadow
{
    public Outline8() { }

    public override void ModifyVertices(List<UIVertex> verts)
    {
        if (!IsActive())
            return;

        // Eight shadow passes plus the original give nine times the vertices.
        verts.Capacity = verts.Count * 9;

        var start = 0;
        var count = verts.Count;
        for (int i = -1; i <= 1; i++)
        {
            for (int j = -1; j <= 1; j++)
            {
                if (i == 0 && j == 0)
                    continue;

                // Each pass shades the latest block and appends a fresh copy for the next pass:
                // with 4 vertices, passes shade 0–4, 4–8 through 28–32, and vertices 32–35 stay
                // unshaded on top.
                var end = start + count;
                ApplyShadow(verts, effectColor, start, end, effectDistance.x * i, effectDistance.y * j);
                start = end;
            }
        }
    }
}
