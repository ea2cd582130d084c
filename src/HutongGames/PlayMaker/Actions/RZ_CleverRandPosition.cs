/*
 * Scatters the children of the eda object to random points inside the go object's BoxCollider area
 * and moves each one under go. The area is pulled in by 100 units on every side, and each child is
 * turned a further 72 degrees about Z than the one before it. OnEnter does all the work in one
 * pass and does not call Finish.
 */
using UnityEngine;
using Object = UnityEngine.Object;

namespace HutongGames.PlayMaker.Actions
{
    public class RZ_CleverRandPosition : FsmStateAction
    {
        public FsmGameObject go;
        public FsmGameObject eda;       
        float xPos;               
        float yPos; 
        float SizeXR;
        float SizeYU;
        float SizeXL;        
        float SizeYD;     
        public override void OnEnter()
        {
                var distanceCoin = 0f;
                var x = 0f;
                xPos = go.Value.transform.position.x;
                yPos = go.Value.transform.position.y;
                // Bounds are the transform position plus or minus half the collider size, pulled
                // in by 100. For example, x 0 and size.x 600 give a range of -200 to 200. The size
                // is taken in the collider's own units around the transform position.
                SizeXR = xPos + (go.Value.GetComponent<BoxCollider>().size.x / 2) - 100f;
                SizeYU = yPos + (go.Value.GetComponent<BoxCollider>().size.y / 2) - 100f;
                SizeXL =  xPos - (go.Value.GetComponent<BoxCollider>().size.x / 2) + 100f;
                SizeYD = yPos - (go.Value.GetComponent<BoxCollider>().size.y / 2) + 100f;
                for (var i = eda.Value.transform.childCount - 1; i >= 0; i--)
                {
                        // The angle grows by 72 per child: 72, 144, 216 and so on.
                        x += 72;
                        var gameobjectPositions = eda.Value.transform.GetChild(i % eda.Value.transform.childCount).gameObject;
                        var vecX = Random.Range(SizeXL, SizeXR);
                        var vecY = Random.Range(SizeYD, SizeYU);
                        // Each of go's children is compared with the chosen point at z 100. The
                        // loop stops at the first one within 10 units.
                        for (var j = 0; j < go.Value.transform.childCount; ++j)
                        {
                                var goCildPos = go.Value.transform.GetChild(j % go.Value.transform.childCount).gameObject.transform.position;
                                goCildPos = new Vector3(goCildPos.x, goCildPos.y, 100f);
                                distanceCoin = Vector3.Distance(new Vector3(vecX, vecY, 100f), goCildPos);
                
                                if (distanceCoin < 10f) { break;}
                        }                        
                        gameobjectPositions.transform.position = new Vector3(vecX, vecY, 100f);
                        gameobjectPositions.transform.eulerAngles = new Vector3(0, 0, x);
                        gameobjectPositions.transform.parent = go.Value.gameObject.transform;
                
        }
    }
}
}
