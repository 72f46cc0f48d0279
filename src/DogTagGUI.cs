/*
 * Reveals a mission's found dog tags one at a time. Every tag object is hidden first. Then the
 * first N in list order are shown and animated, where N is the count found for the mission's
 * level, with a 0.02-second wait after each.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DogTagGUI : MonoBehaviour {
    public List<GameObject> tags;
	
	Mission _mission;
	bool _isInMenu;
	
	public void Init(Mission mission, bool isInMenu)
	{
		_mission = mission;
		_isInMenu = isInMenu;
		
		StartCoroutine(ShowTags());
	}
	
	IEnumerator ShowTags() {
		for (int i = 0; i < tags.Count; ++i)
        {
            tags[i].SetActive(false);
        }
		
		// With no mission every tag stays hidden.
		if(_mission != null)
		{
	        int dogtags = User.GetFoundDogtags(_mission.Level);
	
            for (int i = 0; i < tags.Count; ++i)
            {
	            if(dogtags > i)
	            {
	                tags[i].SetActive(true);
					
					yield return StartCoroutine(ShowTag(i));
	            }
            }
		}
	}
	
	IEnumerator ShowTag(int index)
	{
        tags[index].GetComponent<Animation>().Play(_isInMenu?"ShowTagMenu":"ShowTag");
		
		yield return new WaitForSeconds(0.02f);
	}
}
