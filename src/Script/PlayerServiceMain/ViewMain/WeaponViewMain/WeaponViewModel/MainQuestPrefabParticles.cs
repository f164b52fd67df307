/*
 * Plays every particle system in its list on one call; an empty list plays nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainQuestPrefabParticles : MonoBehaviour {

	public List<ParticleSystem> listMainQuestPrefabParticles;

	public void OnPlayParticlesMainQuestPrefab(){
		foreach(var particle in listMainQuestPrefabParticles){
			particle.Play();
		}
	}

}
