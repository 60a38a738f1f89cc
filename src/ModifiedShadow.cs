/*
 * Base for UI shadow effects. ApplyShadow copies a range of vertices to the end of the list
 * unchanged, then turns the originals in that range into offset, shadow-coloured vertices, so the
 * plain copies come after their shadows.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class ModifiedShadow : Shadow
{
    public ModifiedShadow() { }

    protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
    {
        // Capacity is grown once so adding end minus start vertices does not reallocate
        // repeatedly.
        var count = verts.Count + (end - start);
        if (verts.Capacity < count)
            verts.Capacity = count;

        for (int i = start; i < end; ++i)
        {
            UIVertex vt = verts[i];
            verts.Add(vt);

            Vector3 v = vt.position;
            v.x += x;
            v.y += y;
            vt.position = v;
            var newColor = color;
            // Example: shadow alpha 128 on a vertex with alpha 255 stays 128; on a vertex with
            // alpha 0 it becomes 0.
            if (useGraphicAlpha)
                newColor.a = (byte)((newColor.a * verts[i].color.a) / 255);
            vt.color = newColor;
            verts[i] = vt;
        }
    }
}
