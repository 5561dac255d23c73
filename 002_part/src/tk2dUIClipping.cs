/*
 * Holds a clipping rectangle and a soft-edge falloff, and pushes both as shader constants to every
 * listed material whenever either property changes. An editor gizmo draws the outer rectangle and
 * the inner, fully visible one.
 */
using UnityEngine;
using System.Collections.Generic;

public class tk2dUIClipping : MonoBehaviour
{
    [SerializeField]
    private Rect rect;
    [SerializeField]
    private float falloff;

    [SerializeField]
    private List<MeshRenderer> renderers = new List<MeshRenderer>();
    [SerializeField]
    private List<Material> materials = new List<Material>();

    #region Accessors

    public Rect Rect
    {
        get { return this.rect; }
        set
        {
            // An equal value returns early, so materials are updated only on a real change;
            // editing the serialized fields directly does not refresh them.
            if (value == this.rect)
            {
                return;
            }

            this.rect = value;
            this.RefreshShaderConstants();
        }
    }

    public float Falloff
    {
        get { return this.falloff; }
        set
        {
            if (value == this.falloff)
            {
                return;
            }

            this.falloff = value;
            this.RefreshShaderConstants();
        }
    }

    public List<MeshRenderer> Renderers
    {
        get { return this.renderers; }
    }

    public List<Material> Materials
    {
        get { return this.materials; }
    }

    #endregion

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(this.rect.center, new Vector2(this.rect.width, this.rect.height));
        // The inner box is shrunk by the falloff on each side; e.g. a width of 200 with falloff 10
        // gives 180.
        Gizmos.DrawWireCube(this.rect.center, new Vector2(this.rect.width - (this.falloff * 2), this.rect.height - (this.falloff * 2)));
    }

    private void RefreshShaderConstants()
    {
        for (int i = 0; i < this.materials.Count; i++)
        {
            this.materials[i].SetFloat("_Falloff", this.falloff);
            // _Clip packs the centre x and y with the half-extents minus the falloff; e.g. a 200 x
            // 100 rect with falloff 10 gives 90 and 40.
            this.materials[i].SetVector("_Clip", new Vector4(this.rect.center.x, this.rect.center.y, (this.rect.width / 2) - this.falloff, (this.rect.height / 2) - this.falloff));
        }
    }
}
