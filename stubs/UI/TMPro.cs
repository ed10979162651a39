// Stand-in for TextMesh Pro (TMPro): text components carrying their text, size and colour; the host's `screen`
// command prints them as labels.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : MaskableGraphic
	{
		[SerializeField] protected string m_text = "";
		[SerializeField] protected float m_fontSize = 36f;
		public virtual string text { get => m_text; set => m_text = value ?? ""; }
		public float fontSize { get => m_fontSize; set => m_fontSize = value; }

		internal override string screenLine() => enabled && color.a > 0f ? $"label {gameObject.name}: \"{m_text}\"{opacity}" : null;
	}

	public class TextMeshPro : TMP_Text
	{
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}
}
