// Stand-in for TextMesh Pro's TMPro.TextMeshPro (the plug-in is not available here): a label that keeps its text,
// colour, alpha, font size, alignment and sorting order; nothing is drawn. Its preferred size is measured from the
// text with rich-text tags removed: half the font size per character of the longest line, 1.2 font sizes per line.
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace TMPro
{
	public enum TextAlignmentOptions { Left, Right }

	[RequireComponent(typeof(RectTransform))]
	public class TextMeshPro : MonoBehaviour
	{
		const float CHARACTER_WIDTH = 0.5f;
		const float LINE_HEIGHT = 1.2f;

		[SerializeField] string m_text = "";
		[SerializeField] Color m_color = Color.white;
		[SerializeField] float m_fontSize = 36f;
		[SerializeField] TextAlignmentOptions m_alignment;
		[SerializeField] int m_sortingOrder;
		string m_measuredText;
		float m_measuredFontSize;
		float m_preferredWidth;
		float m_preferredHeight;

		public string text { get { return m_text; } set { m_text = value ?? ""; } }
		public Color color { get { return m_color; } set { m_color = value; } }
		public float alpha { get { return m_color.a; } set { m_color.a = value; } }
		public float fontSize { get { return m_fontSize; } set { m_fontSize = value; } }
		public TextAlignmentOptions alignment { get { return m_alignment; } set { m_alignment = value; } }
		public int sortingOrder { get { return m_sortingOrder; } set { m_sortingOrder = value; } }

		public RectTransform rectTransform
		{
			get { return transform as RectTransform ?? gameObject.AddComponent<RectTransform>(); }
		}

		public float preferredWidth { get { Measure(); return m_preferredWidth; } }
		public float preferredHeight { get { Measure(); return m_preferredHeight; } }

		// lays the text out again: the stand-in's mesh is its measured size
		public void ForceMeshUpdate()
		{
			m_measuredText = null;
			Measure();
		}

		void Measure()
		{
			if (m_measuredText == m_text && m_measuredFontSize == m_fontSize) return;
			m_measuredText = m_text;
			m_measuredFontSize = m_fontSize;
			string plain = Regex.Replace(m_text, "<[^>]*>", "");
			string[] lines = plain.Length == 0 ? new string[0] : plain.Split('\n');
			int longest = 0;
			foreach (string line in lines) longest = Math.Max(longest, line.Length);
			m_preferredWidth = longest * m_fontSize * CHARACTER_WIDTH;
			m_preferredHeight = lines.Length * m_fontSize * LINE_HEIGHT;
		}
	}
}
