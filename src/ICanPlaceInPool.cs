/*
 * Declares three state hooks, InitState, ResetState and DeActiveObj, that pooled objects
 * implement.
 */
using UnityEngine;

public interface ICanPlaceInPool {
	void InitState();
	void ResetState();
	void DeActiveObj();
}
