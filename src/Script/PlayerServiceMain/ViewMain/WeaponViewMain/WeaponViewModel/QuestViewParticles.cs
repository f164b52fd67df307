/*
 * Plays every particle system in its list on one call; an empty list plays nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestViewParticles : MonoBehaviour {

    public List<ParticleSystem> listParticlesSumProgressQuest;

	public void OnPlayParticlesSumProgressMainQuest(){
		foreach(var particle in listParticlesSumProgressQuest){
			particle.Play();
		}
	}

}
