/*
 * Draws an outline by adding eight offset, recoloured copies of a graphic's vertices beneath the
 * original: four diagonal copies, then two along x and two along y. Each property setter stores
 * its value and marks the graphic's vertices dirty so that ModifyVertices runs again. With
 * best-fit text the offset scales with the font size actually used.
 */
using System.Collections.Generic;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Effects/NicerOutline", 15)]
    public class NicerOutline : BaseVertexEffect
    {
        [SerializeField]
        private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        [SerializeField]
        private Vector2 m_EffectDistance = new Vector2(1f, -1f);

        [SerializeField]
        private bool m_UseGraphicAlpha = true;

        public Color effectColor
        {
            get { return m_EffectColor; }
            set
            {
                m_EffectColor = value;
                if (graphic != null)
                    graphic.SetVerticesDirty();
            }
        }

        public Vector2 effectDistance
        {
            get { return m_EffectDistance; }
            set
            {
                // Clamps each axis to ±600, so (700, -5) becomes (600, -5). A value that is
                // unchanged after clamping returns without dirtying the vertices.
                if (value.x > 600)
                    value.x = 600;
                if (value.x < -600)
                    value.x = -600;
                if (value.y > 600)
                    value.y = 600;
                if (value.y < -600)
                    value.y = -600;

                if (m_EffectDistance == value)
                    return;
                m_EffectDistance = value;

                if (graphic != null)
                    graphic.SetVerticesDirty();
            }
        }

        public bool useGraphicAlpha
        {
            get { return m_UseGraphicAlpha; }
            set
            {
                m_UseGraphicAlpha = value;
                if (graphic != null)
                    graphic.SetVerticesDirty();
            }
        }

        #region Private

        /// <summary>
        /// Turns verts[start..end) into shadow copies and appends an untouched copy of each, so the
        /// original block moves to the end and draws over the shadows. Raising Capacity first
        /// avoids regrowth during the Adds.
        /// </summary>
        protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            int count = verts.Count * 2;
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
                if (m_UseGraphicAlpha)
                    newColor.a = (byte)((newColor.a * verts[i].color.a) / 255);
                vt.color = newColor;
                verts[i] = vt;
            }
        }

        #endregion

        public override void ModifyVertices(List<UIVertex> verts)
        {
            if (!IsActive ())
                return;

			Text text = GetComponent<Text>();
			float fontQuantity = 1;
			// The offsets scale by the size used divided by resizeTextMaxSize-1. For example, size
			// 20 used with a max of 41 gives 0.5, which halves the outline.
			if(text && text.resizeTextForBestFit) {
				fontQuantity = (float)text.cachedTextGenerator.fontSizeUsedForBestFit / (text.resizeTextMaxSize - 1);
			}
			float x = effectDistance.x * fontQuantity;
			float y = effectDistance.y * fontQuantity;
			
			// Each pass shadows the block the previous pass appended, so N vertices become 9N:
			// eight shadow blocks followed by the original block, last and on top.
			int start = 0;
			int end = verts.Count;
			ApplyShadow(verts, effectColor, start, verts.Count, x, y);
			start = end;
			end = verts.Count;
			ApplyShadow(verts, effectColor, start, verts.Count, x, -y);
			start = end;
			end = verts.Count;
			ApplyShadow(verts, effectColor, start, verts.Count, -x, y);
			start = end;
			end = verts.Count;
			ApplyShadow(verts, effectColor, start, verts.Count, -x, -y);
			
			
			start = end;
			end = verts.Count;
			ApplyShadow(verts, effectColor, start, verts.Count, x, 0);
			start = end;
			end = verts.Count;
			ApplyShadow(verts, effectColor, start, verts.Count, -x, 0);
			
			start = end;
			end = verts.Count;
			ApplyShadow(verts, effectColor, start, verts.Count, 0, y);
			start = end;
			end = verts.Count;
			ApplyShadow(verts, effectColor, start, verts.Count, 0, -y);
        }
		

        protected override void OnEnable ()
        {
            // Passing the stored value back through the setter clamps a serialized distance to
            // ±600 and dirties the vertices only if clamping changed it.
            effectDistance = m_EffectDistance;
			base.OnEnable ();
		}
    }
}
