/*
 * Starts every particle system in its list when asked; an empty list does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadingViewParticles : MonoBehaviour {

	public List<ParticleSystem> listParticleLoadingView;

	public void OnPlayParticlesLoadingView(){
		foreach(var particle in listParticleLoadingView){
			particle.Play();
		}
	}

}
