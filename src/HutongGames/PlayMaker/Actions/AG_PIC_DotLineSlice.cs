/*
 * PlayMaker action that checks a swipe along one dotted line. On entry it finds the line's
 * endpoints and takes the one nearer the pointer as the start. If the pointer is not within range
 * of that start, it sends BadInEvent. Each frame it then sends GoodEvent once the pointer comes
 * within range of the far end, or BadInEvent when the button is released.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Caltavel_CAKE")]
    public class AG_PIC_DotLineSlice : FsmStateAction
    {
        public FsmOwnerDefault DotLine;
        public FsmFloat range;
        public FsmEvent BadInEvent;
        public FsmEvent GoodEvent;

        Vector2 p1;
        Vector2 p2;
        Vector2 mousePos;
        Vector2 P;
        Transform go;

        public override void OnEnter()
        {
            go = Fsm.GetOwnerDefaultTarget(DotLine).transform;
            mousePos = Camera.main.ScreenToWorldPoint(InputMT.mousePosition);
            p1 = go.transform.position;
            Vector3[] vertArray = go.GetComponent<MeshFilter>().mesh.vertices;
            float length = vertArray[2].x - vertArray[0].x;
            AG_MeshGen AGM = AG_MeshGen.instance;
            Vector2 v2 = AGM.RotateV2(Vector2.right, -go.rotation.eulerAngles.z);
            p2 = p1 + v2 * length * go.lossyScale.x;
            // Example: p1 (0,0), p2 (4,0) and pointer (0.3,0) give p = p1 and P = p2; with range
            // 0.5 the start check passes.
            bool p1Nearer = (p2 - mousePos).magnitude > (p1 - mousePos).magnitude;
            Vector2 p = p1Nearer ? p1 : p2;
            P = p1Nearer ? p2 : p1;
            if(((p - mousePos).magnitude) > range.Value)
            {
                Fsm.Event(BadInEvent);
            }
            Debug.Log(string.Format("p1 {0} p2 {1} p {2} P {3} mp {4}",p1, p2,p,P,mousePos));
        }

        public override void OnUpdate()
        {
            // The z of the world point is dropped when it is stored in a Vector2. GoodEvent is
            // tested before release, so reaching P on the release frame sends GoodEvent first.
            mousePos = Camera.main.ScreenToWorldPoint(InputMT.mousePosition);
            if ((P - mousePos).magnitude < range.Value)
            {
                Fsm.Event(GoodEvent);
            }
            if (InputMT.GetMouseButtonUp())
            {
                Fsm.Event(BadInEvent);
            }
        }
    }
}
