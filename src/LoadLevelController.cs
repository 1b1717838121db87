/*
 * On start, shows or hides the tips label as LoadLevel.showTips says, picks a random tip line (the
 * integer Random.Range excludes the upper bound) and hides ads.
 */
using UnityEngine;

public class LoadLevelController : MonoBehaviour {
	
	void Start() {
		
		XMenuLabel tips = GameObject.Find("LabelTips").GetComponent<XMenuLabel>();
		
		tips.gameObject.SetActiveRecursively(LoadLevel.showTips);
		tips.DictKey = DictKey.tips;
		tips.Line = Random.Range(0,GameDictionary.GetLines(DictKey.tips).Length);
		
		GetComponent<TapjoyWrapper>().HideAds();
	}
}
