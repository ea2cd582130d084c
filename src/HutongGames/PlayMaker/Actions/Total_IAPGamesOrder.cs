/*
 * PlayMaker action that assigns a material to each UI Image in gameObjects according to a stored
 * games order. It parses the Total/GamesOrder string into three-letter codes numbered by their
 * position. For image j it then takes the code at position j and uses the material whose name
 * equals that code, or null if none does.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace HutongGames.PlayMaker.Actions
{
  public class Total_IAPGamesOrder : FsmStateAction
  {
    public FsmGameObject[] gameObjects;
    public FsmMaterial[] gameMaterials;
    Dictionary<string , string> defaultGamesOrder = new Dictionary<string, string>()
    {
      {"NUM","NUMBER_CAKE"},
      {"FUN","FUN_SHOOTING"},
      {"ROL","ROLLER_COASTER"},
      {"MAG","MAGIC_GARDEN"},
      {"TEL","TELEPHONE"},
      {"CAF","CAFE"},
      {"MAK","LETS_MAKE_COOKIES"},
      {"SHO","SHOP"},
      {"SPA","SPACEPORT"},
      {"KIT","FUN_KITCHEN"},
      {"LIF","LIFEGUARDS"},
      {"ELE","FUNNY_ELEVATOR"},
      {"PIZ","PIZZA"},
      {"FAC","FACTORY"},
      {"TRI","SPACE_TRIP"},
    };
    string gamesOrder = string.Empty;
    Dictionary<string,int> gamesOrderDictionary = new Dictionary<string, int>();
    private int index = 0;
    public override void OnEnter()
    {
        // Any exception ends the work silently, with earlier images already set. Causes include an
        // empty or too-short order string, a repeated code or a missing Image.
        try {
            gamesOrderDictionary.Clear();
            index = 0;
            gamesOrder = PlayerPrefs.GetString("Total/GamesOrder");
            // Each '_' closes the three characters before it, and the last three characters form
            // the final code; for example, "NUM_FUN_ROL" gives NUM=0, FUN=1, ROL=2.
            for (int i = 0; i < gamesOrder.Length; i++) {
              if (gamesOrder[i] == '_') {
                gamesOrderDictionary.Add(gamesOrder.Substring(i - 3, 3), index++);
              }
            }
            gamesOrderDictionary.Add(gamesOrder.Substring(gamesOrder.Length - 3, 3), index++);
            Material material = null;
            for (int j = 0; j < gameObjects.Length; j++) {
              for (int iMaterial = 0; iMaterial < gameMaterials.Length; iMaterial++) {
                // If no code has position j, the key is null and no material name matches.
                if (getDictionaryKey(j, gamesOrderDictionary) == gameMaterials[iMaterial].Value.name) {
                  material = gameMaterials[iMaterial].Value;
                  break;
                }
              }
              // An image with no matching material gets null, which clears any material it had.
              gameObjects[j].Value.GetComponent<UnityEngine.UI.Image>().material = material;
              material = null;
            }
        }catch {}
      }
    private int getDictionaryValue(string key,Dictionary<string , int> localDictionary) { 
      int val =  0;
      if (localDictionary.TryGetValue(key, out val))
      {
        return val;
      }
        return val;
    }
    private string getDictionaryKey(int value,Dictionary<string , int> localDictionary) {
      // Linear search for the code stored at a position; returns null when no entry has that
      // position.
      return  localDictionary.FirstOrDefault(x => x.Value == value).Key;
    }
  }
}
