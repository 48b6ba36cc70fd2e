// Stand-in for TextMeshPro: a text component that only holds its text (no text renderer is available here).
using UnityEngine;

namespace TMPro {
	public class TextMeshPro : MonoBehaviour {
		public string text = "";
	}
}
