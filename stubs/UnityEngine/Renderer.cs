// Stand-in for UnityEngine.Material, Renderer and MeshRenderer (Unity engine): material settings held as data; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine {
	public class Material : Object {
		private Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = new Vector2(1f, 1f);

		/// <summary>The main colour, the shader property "_Color".</summary>
		public Color color {
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		/// <summary>A colour property by shader name; one never set reads clear.</summary>
		public Color GetColor(string propertyName) {
			return colors.TryGetValue(propertyName, out Color c) ? c : Color.clear;
		}

		public void SetColor(string propertyName, Color color) {
			colors[propertyName] = color;
		}

		/// <summary>The renderer's own instance of this material, as Renderer.material makes it.</summary>
		internal Material Copy() {
			Material copy = (Material)Instantiate(this);
			copy.colors = new Dictionary<string, Color>(colors);
			copy.name = name + " (Instance)";
			return copy;
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
		[SerializeField] private Material[] m_Materials = new Material[0];
		private Material ownMaterial;

		internal override void ResetForCopy() {
			m_Materials = (Material[])m_Materials.Clone();
			ownMaterial = null;
		}

		public Material[] sharedMaterials {
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = (Material[])value.Clone(); }
		}

		/// <summary>The first material; setting it replaces the first slot.</summary>
		public Material sharedMaterial {
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set {
				if(m_Materials.Length == 0) {
					m_Materials = new Material[1];
				}
				m_Materials[0] = value;
			}
		}

		/// <summary>The renderer's own copy of the first material, made on first use, so changes stay with this object.</summary>
		public Material material {
			get {
				Material shared = sharedMaterial;
				if(shared != null && !ReferenceEquals(shared, ownMaterial)) {
					ownMaterial = shared.Copy();
					sharedMaterial = ownMaterial;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer {
	}
}
