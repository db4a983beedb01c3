/*
 * Mirrors a UI Graphic's mesh horizontally, vertically or both, as a mesh effect applied when the
 * Graphic builds its vertices.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
	[RequireComponent (typeof(RectTransform))]
	[RequireComponent (typeof(Graphic))]
	[DisallowMultipleComponent]
	[AddComponentMenu("UI/Effects/Extensions/Flippable")]
	public class UIFlippable : BaseMeshEffect
	{
		[SerializeField]private bool m_Horizontal	= false;
		[SerializeField]private bool m_Veritical	= false;

		/// <summary>
		/// The setters only store the flag; the mirrored mesh appears the next time the Graphic
		/// rebuilds its mesh.
		/// </summary>
		public bool horizontal
		{
			get { return m_Horizontal; }
			set { m_Horizontal = value; }
		}
		public bool vertical
		{
			get { return m_Veritical; }
			set { m_Veritical = value; }
		}

		public override void ModifyMesh(VertexHelper verts)
		{
			RectTransform rectTransform = transform as RectTransform;

			for (int i = 0; i < verts.currentVertCount; i++)
			{
				UIVertex v = new UIVertex();
				verts.PopulateUIVertex(ref v, i);
				// Reflects each vertex about the rect centre, since x + 2(cx - x) = 2cx - x: with
				// centre 0, x = 30 becomes -30, and z is kept.
				v.position = new Vector3(
					m_Horizontal ? v.position.x  + (rectTransform.rect.center.x - v.position.x) * 2 : v.position.x,
					m_Veritical ? v.position.y  + (rectTransform.rect.center.y - v.position.y) * 2 : v.position.y, 
					v.position.z);
				verts.SetUIVertex(v, i);
			}
		
		}

	}
}
