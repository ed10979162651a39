// Stand-in for Unity's UnityEngine.Font and UnityEngine.CanvasGroup: a font is an asset known by its name; a canvas
// group carries its alpha and its raycast-blocking switch (nothing is drawn).
namespace UnityEngine
{
	public class Font : Object
	{
		public Font(string name) { this.name = name; }
	}

	public class CanvasGroup : Behaviour
	{
		[SerializeField] float m_Alpha = 1f;
		[SerializeField] bool m_BlocksRaycasts = true;
		public float alpha { get => m_Alpha; set => m_Alpha = value; }
		public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
	}
}
