/*
 * Starts every child particle system each time the object is enabled, after Awake has set each
 * child renderer's sorting order to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParticleScript : MonoBehaviour {
	
	ParticleSystem[] pSystems;

	void Awake(){
		pSystems = GetComponentsInChildren<ParticleSystem>();
		
		for(int i = 0; i < pSystems.Length; i++){
			pSystems[i].GetComponent<ParticleSystemRenderer> ().sortingOrder = 1;
		}
	}

	void OnEnable(){
		FireParticleEffect ();
	}

	public void FireParticleEffect(){
		for(int i = 0; i < pSystems.Length; i++){
			pSystems[i].Play();
		}
	}
}
