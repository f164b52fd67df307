/*
 * Serializable tutorial row; GetStep splits steps on ';' and int.Parses each, so "1;4;2" yields
 * [1, 4, 2].
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ConfigTutorialRecord
{
	public int id;

	public string steps;

	public List<int> GetStep()
	{
		List<int> listStep = new List<int>();
		string[] array = steps.Split(';');
		foreach (string step in array)
		{
			listStep.Add(int.Parse(step));
		}
		return listStep;
	}
}
