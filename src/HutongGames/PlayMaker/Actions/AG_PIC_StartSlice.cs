/*
 * PlayMaker action run once per cut, where num counts the steps taken so far and is incremented on
 * every entry. Each step activates the next dotted line and destroys the one already used. As cuts
 * accumulate, it switches the pizza to a masking shader and rebuilds the pizza mesh for the uncut
 * range. It also spawns a separate wedge object for each slice that has been cut off. On the final
 * step it creates the remaining wedges and hides the pizza renderer.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Caltavel_CAKE")]
    public class AG_PIC_StartSlice : FsmStateAction
    {
        public FsmOwnerDefault Pizza;
        public FsmGameObject ParentForLines;
        public FsmFloat angle;
        public FsmInt num;
        public FsmInt count;
        public FsmColor LineColor;
        public FsmTemplate LineTemplate;
        public Texture LineTex;
        public FsmFloat NotchSize;

        Transform go;
        Material pizzaMat;
        AG_MeshGen _MG;
        Vector2 size;
        float dAngle;
        public override void OnEnter()
        {
            go = Fsm.GetOwnerDefaultTarget(Pizza).transform;
            pizzaMat = go.GetComponent<MeshRenderer>().material;
            MeshFilter mesh = go.GetComponent<MeshFilter>();
            // With count 4, dAngle is 90.
            dAngle = 360f / count.Value;
            _MG = AG_MeshGen.instance;
            Texture tex = pizzaMat.mainTexture;
            size = new Vector2(tex.width, tex.height);

            // Step 0 only activates the first line; nothing is destroyed yet.
            if (num.Value == 0)
            {
                Transform first = ParentForLines.Value.transform.GetChild(0);
                SetLine(first);
            }
            else if (num.Value == 1)
            {
                pizzaMat.shader = Shader.Find("Custom/MaskedTextures_A_Pizza_AlphaCut2");
                pizzaMat.SetFloat("_Angle", 90 - angle.Value);
                pizzaMat.SetTexture("_MaskedTex", LineTex);
                // Child 0 is still the previous step's line here, so index 1 is the next line;
                // child 0 is destroyed right after.
                Transform first = ParentForLines.Value.transform.GetChild(1);
                SetLine(first);
                Destroy(ParentForLines.Value.transform.GetChild(0).gameObject);
            }
            else if (num.Value < count.Value)
            {
                // The second mask texture is set once, on the first step that uses _Angle2.
                if (num.Value == 2) 
                {
                    pizzaMat.SetTexture("_MaskedTex2", LineTex);
                }
                pizzaMat.SetFloat("_Angle2", 90 - (angle.Value + dAngle * (num.Value - 1)));
                // Example with angle 0 and count 4: num 2 passes 90 and 0 for the pizza and
                // creates Part_1 from 0 to 90. num 3 passes 180 and 0 and creates Part_2 from 90
                // to 180.
                mesh.mesh = _MG.AngleMesh(Vector2.one / 2, size, angle.Value + dAngle * (num.Value - 1), angle.Value, 0f);
                Transform first = ParentForLines.Value.transform.GetChild(1);
                SetLine(first);
                Destroy(ParentForLines.Value.transform.GetChild(0).gameObject);
                createPart(num.Value - 1);              
            }
            else
            {
                // Any num at or above count lands here. With angle 0 and count 4, it creates
                // Part_3 (180 to 270) and Part_4 (270 to 360) and hides the pizza.
                Destroy(ParentForLines.Value.transform.GetChild(0).gameObject);
                createPart(num.Value - 1);
                createPart(num.Value);
                go.GetComponent<MeshRenderer>().enabled = false;
            }

            // The counter is kept in the FSM variable, so the next entry continues from the
            // following step.
            num.Value += 1;
            Finish();
        }

        void SetLine(Transform line)
        {
            // Renderer.material returns this line's own instance, so the recolor affects only this
            // line.
            Material mat = line.GetComponent<MeshRenderer>().material;
            mat.color = LineColor.Value;
            line.GetComponent<PlayMakerFSM>().SetFsmTemplate(LineTemplate);
            line.GetComponent<PlayMakerFSM>().enabled = true;
            BoxCollider bC = line.gameObject.AddComponent<BoxCollider>();
            bC.size = bC.size.Mul(new Vector3(1, 3, 1));
        }

        void createPart(int n)
        {
            GameObject go2 = new GameObject();
            go2.name = "Part_" + n;
            // Each part is offset n units along -z, so successive parts are layered one unit
            // apart.
            go2.transform.position = go.position + Vector3.back * n;
            Material mat = new Material(Shader.Find("Unlit/Transparent"));
            mat.mainTexture = pizzaMat.mainTexture;
            go2.AddComponent<MeshRenderer>().material = mat;
            // The wedge spans angle + dAngle*(n-1) to angle + dAngle*n, and NotchSize is passed
            // through.
            go2.AddComponent<MeshFilter>().mesh = _MG.AngleMesh(Vector2.one / 2, size, angle.Value + dAngle * (n - 1), angle.Value + dAngle * n, NotchSize.Value);
            // Added after the MeshFilter so the collider picks up the wedge mesh.
            go2.AddComponent<MeshCollider>();
            go2.transform.parent = go;
        }
    }
}
