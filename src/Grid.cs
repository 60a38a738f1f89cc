/*
 * Draws a floor grid with GL immediate-mode lines each time the object renders. The grid has 15
 * lines along each axis, at every whole unit from -7 to 7, and sits at height 0.02. The
 * translucent white line material is built once in Awake, and every draw call uses it.
 */
using UnityEngine;

public class Grid : MonoBehaviour
{
    private Material m_LineMaterial;
    
    void Awake()
    {
        m_LineMaterial = createLineMaterial(new Color(1, 1, 1, 0.2f));    //グリッドの線に色を付けると空気を読まない色が出る！
    }

	void Update ()
    {
	}
    
    void OnRenderObject()
    {
        Vector3 position = Vector3.zero;
        Quaternion rotation = Quaternion.identity;
        // An identity transform puts the grid at the world origin whatever this object's own
        // transform is.
        Matrix4x4 SRT = Matrix4x4.TRS(position, rotation, Vector3.one);
        GL.PushMatrix();
        GL.MultMatrix(SRT);
        // The pass must be set before GL.Begin, or the lines are drawn without this material's
        // blending.
        m_LineMaterial.SetPass(0);

        // Running from -7 to 7 inclusive gives 15 lines, each 14 units long.
        for (int x = -7; x <= 7; ++x)
        {
            GL.Begin(GL.LINES);
            // The small 0.02 lift keeps the lines just above a floor at y = 0.
            GL.Vertex(new Vector3(x, 0.02f, -7));
            GL.Vertex(new Vector3(x, 0.02f, 7));
            GL.End();
        }

        for (int z = -7; z <= 7; ++z)
        {
            GL.Begin(GL.LINES);
            GL.Vertex(new Vector3(-7, 0.02f, z));
            GL.Vertex(new Vector3(7, 0.02f, z));
            GL.End();
        }

        GL.PopMatrix();
    }

    private Material createLineMaterial(Color color)
    {
        // Builds the shader source with the color's four components written into its _Color
        // default. The shader alpha-blends, writes depth, turns off lighting, and pushes depth
        // back with Offset 1, 1.
        return new Material("Shader \"Lines/Background\" { Properties { _Color (\"Main Color\", Color) = (" +color.r +"," +color.g +"," +color.b +"," +color.a +") } SubShader { Pass { ZWrite on Blend SrcAlpha OneMinusSrcAlpha Colormask RGBA Lighting Off Offset 1, 1 Color[_Color] }}}");
    }
}
