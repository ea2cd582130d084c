/*
 * At Start, tags this object with the name of the Sex value stored for its GameElements entry in
 * the current language's table.
 */
using UnityEngine;
using System.Collections.Generic;
using LanraRo;

public class SexTagger : MonoBehaviour
{
	public GameElements thisGameElement;

    public void Start()
    {
	    Sex sexTag = Sex.NOTHING;
	    Dictionary<GameElements, Sex> foodSex = LanguageData.Instance.GetFoodSex(GlobalSingletonBehaviour<AppState>.instance.currentLangStr.ToLower());
        if (foodSex != null)
        {
            // On a missing entry TryGetValue sets sexTag to default(Sex), so NOTHING survives only
            // if it is the zero value. With no table for the language, the tag is left unchanged.
            foodSex.TryGetValue(thisGameElement,out sexTag);
            transform.tag = System.Enum.GetName(typeof(Sex),sexTag);
        }
    }
}
