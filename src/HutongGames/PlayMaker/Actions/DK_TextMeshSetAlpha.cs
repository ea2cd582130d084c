/*
 * Sets the font material color to the text's RGB with a new alpha. The alpha value is cast
 * directly to a byte, so it is expected on a 0–255 scale, not 0–1.
 */
using UnityEngine;
using TMPro;
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FF3_Dev")]
	public class DK_TextMeshSetAlpha : FsmStateAction
	{
		public FsmOwnerDefault owner;
		public FsmFloat alpha;

		TextMeshPro m_Text;
        Color selfColor;

		void SetAlpha(TextMeshPro m_Text)
		{
			selfColor = m_Text.color;
			m_Text.fontMaterial.color = new Color32((byte)(selfColor.r * 255f), (byte)(selfColor.g * 255f), (byte)(selfColor.b * 255f), (byte)alpha.Value);
			Finish();
		}
		
		public override void OnEnter()
		{
			m_Text = Fsm.GetOwnerDefaultTarget(owner).GetComponent<TextMeshPro>();	
			
			SetAlpha(m_Text);
		}
	}
}
