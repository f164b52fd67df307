/*
 * Plays a list of particle systems on request. Every frame it also shows the button particle only
 * while this object's world y lies between limitBottom and limitTop.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementPrefabParticles : MonoBehaviour {

	public List<ParticleSystem> listParticlesAchievementPrefab;

	public ParticleSystem btnParticles;

	public RectTransform limitTop;
	public RectTransform limitBottom;

	void Awake(){

    }

	public void OnPlayParticlesAchievementPrefab(){
		foreach(var particle in listParticlesAchievementPrefab){
			particle.Play();
		}
	}

	void Update(){

		// A position exactly on either limit counts as inside, so the particle stays on.
		if(this.transform.position.y > limitTop.position.y || this.transform.position.y < limitBottom.position.y){
			btnParticles.gameObject.SetActive(false);
		}
		else{
			btnParticles.gameObject.SetActive(true);
		}

	}

}
