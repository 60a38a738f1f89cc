/*
 * Vertex effect that widens the gaps between characters of the Text on the same object. The
 * spacing setter marks the vertices dirty, so ModifyVertices runs again with the new value. For
 * each line, that method moves each character's four vertices right in steps of spacing × fontSize
 * / 100. It subtracts an offset chosen from the text's alignment, so left, centered and right text
 * keep their anchor. It assumes four vertices per character, plus one unused quad per newline.
 */
using System.Collections.Generic;

namespace UnityEngine.UI
{
	[AddComponentMenu("UI/Effects/Letter Spacing", 14)]
	public class LetterSpacing : BaseVertexEffect
	{
		[SerializeField]
		private float m_spacing = 0;

		protected LetterSpacing()
		{}

		/// <summary>
		/// スペースの長さ
		/// </summary>
		public float spacing
		{
			get { return m_spacing; }
			set
			{
				// Setting the same value returns early, which avoids a needless vertex rebuild.
				if (m_spacing == value)
					return;
				m_spacing = value;
				if (graphic != null)
				{
					graphic.SetVerticesDirty();
				}
			}
		}

		//適用する処理
		public override void ModifyVertices( List<UIVertex> verts )
		{
			if (!IsActive())
				return;

			//textコンポーネント取得
			var text = GetComponent<Text>();
			if (text == null)
			{
				Debug.LogWarning("LetterSpacing: Missing Text component");
				return;
			}

			//行事に文字列を分解
			string[] lines = text.text.Split('\n');

			var pos = Vector3.zero;
			//Scaleとフォントサイズで移動距離を割る
			var pixel = spacing * (float)text.fontSize / 100f;
			//配置方法に合わせて、文字と文字の空き部分を埋める
			var space = 0f;
			// Counts character quads across all lines, not within one line, so vertex indices keep
			// increasing from line to line.
			int i = 0;

			//配置方法
			switch ( text.alignment )
			{
			//左に寄せる
			case TextAnchor.UpperLeft:
			case TextAnchor.MiddleLeft:
			case TextAnchor.LowerLeft:
				space = 0f;
				break;

			//中央に寄せる
			case TextAnchor.UpperCenter:
			case TextAnchor.MiddleCenter:
			case TextAnchor.LowerCenter:
				space = 0.5f;
				break;

			//右に寄せる
			case TextAnchor.UpperRight:
			case TextAnchor.MiddleRight:
			case TextAnchor.LowerRight:
				space = 1.0f;
				break;

			//指定無しの場合、換わりに左に寄せる
			default:
				space = 0f;
			break;
			}

			//1行ごとに１文字ずつ
			for (int lineIndex = 0; lineIndex < lines.Length; ++lineIndex)
			{
				string line = lines[lineIndex];
				// Example: a 3-character line with spacing 10 and fontSize 20 gives a step of 2.
				// When centered, left is 2 × 2 × 0.5 = 2, so the offsets are -2, 0 and 2, which
				// stays symmetric. When right-aligned, left is 4, so the offsets are -4, -2 and 0,
				// and the last character stays put.
				float left = (float)(line.Length - 1) * pixel * space;	//スペース長さ分だけスペースをずらす

				//文字限界数繰り返す
				for ( int charIndex = 0; charIndex < line.Length; ++charIndex, ++i )
				{
					//UnityのUIはテキストが4頂点で表示されている
					//矩形を４つの点で表現し、１文字毎に先四つ多く生成している
					int index0 = i * 4;
					int index1 = i * 4 + 1;
					int index2 = i * 4 + 2;
					int index3 = i * 4 + 3;

					//文字、限界数エラー処理
					if ( index3 > verts.Count - 1 )
					{
						// When the text has more characters than quads, processing stops here and
						// the remaining characters keep their original positions.
						return;
					}

					//それぞれの頂点を抽出
					var vertex0 = verts[index0];
					var vertex1 = verts[index1];
					var vertex2 = verts[index2];
					var vertex3 = verts[index3];


					//１文字分

					//文字間隔分、右に移動
					pos = Vector3.right * (pixel * (float)( charIndex ) - left);

					vertex0.position += pos;
					vertex1.position += pos;
					vertex2.position += pos;
					vertex3.position += pos;

					//更新
					verts[index0] = vertex0;
					verts[index1] = vertex1;
					verts[index2] = vertex2;
					verts[index3] = vertex3;
				}

				//改行分を１文字多く確保
				++i;
			}	//end for lines
		}

	}	//End LetterSpacing
}	
