/*
 * Serializable tutorial step: TutorialType, name, description key, anchor Vector3, path and delay.
 */
using System;
using UnityEngine;

[Serializable]
public class ConfigTutorialStepRecord
{
	public int id;

	public TutorialType tutorialType;

	public string name;

	public string keyDescription;

	public Vector3 anchorPosition;

	public string path;

	public float timeDelay;
}
