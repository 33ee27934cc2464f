/*
 * Shows gold amounts on a fixed set of child labels, one effect per label.
 */
using UnityEngine;


public class GoldPool : m_MonoSingleton<GoldPool>
{
    
		private m_GoldEffect[] m_GoldEffects;
		protected override void Init ()
		{
				
				m_GoldEffects = new m_GoldEffect[transform.childCount];
				for (int i = 0; i < m_GoldEffects.Length; i++) {
						// Expects the children to be named GoldLabel_0 to GoldLabel_n-1, where n
						// is the child count.
						m_GoldEffects [i] = transform.Find ("GoldLabel_" + i).GetComponent<m_GoldEffect> ();
				}
		}

		public void ShowGoldEffect (int goldCount)
		{
				// Uses the first idle label. If every label is busy, this amount is not shown.
				for (int i = 0; i < m_GoldEffects.Length; i++) {
						if (!m_GoldEffects[i].IsEffectShow) {
								m_GoldEffects[i].LabelShow(goldCount);
								break;
						}
			
				}
		}
}
