/*
 * Starts its particle list on request, and each frame turns the button particle off whenever this
 * object's world y rises above limitTop or drops below limitBottom.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyQuestPrefabParticles : MonoBehaviour {

	public List<ParticleSystem> listParticleDailyQuestPrefab;

	public ParticleSystem btnParticles;

	public RectTransform limitTop;
	public RectTransform limitBottom;

	public void OnPlayParticlesDailyQuestPrefab(){
		foreach(var particle in listParticleDailyQuestPrefab){
			particle.Play();
		}
	}

	void Update(){

		if(this.transform.position.y > limitTop.position.y || this.transform.position.y < limitBottom.position.y){
			btnParticles.gameObject.SetActive(false);
		}
		else{
			btnParticles.gameObject.SetActive(true);
		}

	}

}
