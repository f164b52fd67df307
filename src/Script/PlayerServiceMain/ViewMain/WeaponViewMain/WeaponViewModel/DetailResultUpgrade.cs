/*
 * Shows the stats, quality and amount of one upgrade result. Awake clears all three texts, and
 * OnSetUp fills them from a string array.
 */
using UnityEngine;
using UnityEngine.UI;

public class DetailResultUpgrade : MonoBehaviour {
	
	public MaterialType materialType;
	
	[SerializeField] private Text txtStats;
	[SerializeField] private Text txtQuality;
	[SerializeField] private Text txtAmount;
	
	private void Awake(){
		txtStats.text = string.Empty;
		txtQuality.text = string.Empty;
		txtAmount.text = string.Empty;
	}
	
	// [0] = ID / [1] = Stats / [2] = Quality / [3] = Amount
	public void OnSetUp(string[] data){
		// Entry 0 is not shown. The array needs at least four entries, or the indexing throws.
		txtStats.text = data[1];
		txtQuality.text = data[2];
		txtAmount.text = data[3];
	}
	
}
