/*
 * Plays every particle system in its list on one call; an empty list plays nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponViewParticles : MonoBehaviour {

	public List<ParticleSystem> listParticlesWeaponDetail;

	public void OnPlayParticlesWeaponDetail(){
		foreach(var particle in listParticlesWeaponDetail){
			particle.Play();
		}
	}

}
