/*
 * Handles a pooled blood particle effect. After ResetState restarts it, Update adds frame time
 * until four seconds pass, then the effect returns itself to the blood pool, detaches from its
 * parent and deactivates.
 */
using UnityEngine;

public class PoolObj_Blood : MonoBehaviour, ICanPlaceInPool
{

		#region field

		private const float DELAY_VANISHTIME = 4.0f;
		private float curTimer;
		private ParticleSystem particle;

		#endregion
		private void Update ()
		{
				VanishUpdate ();
		}

		#region ICanPlaceInPool implementation
	
		private void VanishUpdate ()
		{
				if (curTimer < DELAY_VANISHTIME)
						curTimer += Time.deltaTime;
				else {
						DeActiveObj ();
				}
	
		}
	
		public void DeActiveObj ()
		{
				PoolManager.Instance.GetBloodPool ().RemoveGameObject (this);
				transform.parent = null;
				gameObject.SetActiveRecursively (false);
		}
	
		/// <summary>
		/// Must run before ResetState, because ResetState plays the particle system cached here.
		/// </summary>
		public void InitState ()
		{
				particle = GetComponent<ParticleSystem> ();
		}
	
		public void ResetState ()
		{
				curTimer = 0;
				gameObject.active = true;
				particle.Play ();
		}
	
		#endregion

}
