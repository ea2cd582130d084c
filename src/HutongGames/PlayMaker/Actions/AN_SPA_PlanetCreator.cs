/*
 * Spawns planetCount random copies of the posibleObj templates under the owner and stores them in
 * planetList. Each copy gets a size step, a name, a random HSV tint and a colour tag. The tag uses
 * the same index as the tint, so posubleColors entry 0 pairs with BLU, entry 1 with PUR, and so on
 * through entry 6 with GRE. After spawning, every template in posibleObj is detached and
 * destroyed.
 */
using UnityEngine;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
    public class AN_SPA_PlanetCreator : FsmStateAction
    {
        public FsmOwnerDefault owner;

        [ArrayEditor(VariableType.GameObject)]
        public FsmArray posibleObj;

        [ArrayEditor(VariableType.Vector3)]
        public FsmArray posubleColors;
        public FsmInt planetCount;
        public FsmFloat localScaleMin;

        [ArrayEditor(VariableType.GameObject)]
        public FsmArray planetList;



        public override void OnEnter()
        {
            GameObject _go = Fsm.GetOwnerDefaultTarget(owner);

            planetList.Resize(planetCount.Value);

            for (int i = 0; i < planetCount.Value; i++)
            {
                int index = Random.Range(0, posibleObj.Length);
                GameObject _go_tmp = GameObject.Instantiate((GameObject)posibleObj.Values[index], _go.transform, _go.transform);

                // Sizes cycle in threes. With localScaleMin 1.0, planets 0, 3, 6… get 1.0 and
                // planets 1, 4… get 0.8, both with z 1. Planets 2, 5… keep the template's scale.
                if(i%3==0)
                {
                    _go_tmp.transform.localScale = new Vector3(localScaleMin.Value, localScaleMin.Value, 1.0f);
                }

                if (i % 3 == 1)
                {
                    _go_tmp.transform.localScale = new Vector3(localScaleMin.Value-0.2f, localScaleMin.Value-0.2f, 1.0f);
                }


                _go_tmp.name = "Planet_" + i.ToString();

                int x = Random.Range(0, posubleColors.Length);

                Vector3 hsv = (Vector3)posubleColors.Values[x];
                colorSetter(_go_tmp,hsv);
                SetColorTag(_go_tmp,x);

                planetList.Values[i] = _go_tmp;
            }


            for (int i = 0; i < posibleObj.Length; i++)
            {
                GameObject _go_tmp = (GameObject)posibleObj.Values[i];
                // Detaching removes the template from its parent's children at once, while Destroy
                // takes effect only at the end of the frame.
                _go_tmp.transform.parent = null;
                GameObject.Destroy(_go_tmp);

            }



        }

        /// <summary>
        /// Walks the object and all its descendants depth first. Only renderers using one of the
        /// two listed shaders are switched to the HSV shader, with _H, _S and _V taken from the
        /// vector's x, y and z. Reading .material gives each renderer its own material copy, so
        /// planets made from the same template can differ in colour.
        /// </summary>
        private void colorSetter(GameObject go, Vector3 color)
        {
            if (go.GetComponent<Renderer>() != null)
            {
                if (go.GetComponent<Renderer>().material.shader.name== "BelderoUber/RGB+A/T/Blend: Alpha"|| go.GetComponent<Renderer>().material.shader.name == "BelderoUber/RGB+A/T/Color: HSV")
                {
                    go.GetComponent<Renderer>().material.shader = Shader.Find("BelderoUber/RGB+A/T/Color: HSV");

                    go.GetComponent<Renderer>().material.SetFloat("_H", color.x);
                    go.GetComponent<Renderer>().material.SetFloat("_S", color.y);
                    go.GetComponent<Renderer>().material.SetFloat("_V", color.z);
                }
                    
            }
            if(go.transform.childCount>0)
            {
                for(int i = 0; i< go.transform.childCount; i++)
                {
                    colorSetter(go.transform.GetChild(i).gameObject, color);
                }
            }
            
        }

        /// <summary>
        /// An index outside 0–6 leaves the tag copied from the template.
        /// </summary>
        private void SetColorTag(GameObject go,int colorIndex)
        {
            switch (colorIndex)
            {
                case 0:
                    go.tag = "BLU";
                    break;
                case 1:
                    go.tag = "PUR";
                    break;
                case 2:
                    go.tag = "YEL";
                    break;
                case 3:
                    go.tag = "WHI";
                    break;
                case 4:
                    go.tag = "ORA";
                    break;
                case 5:
                    go.tag = "RED";
                    break;
                case 6:
                    go.tag = "GRE";
                    break;

            }
        }

    }
}
