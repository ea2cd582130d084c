/*
 * Replaces the target's BoxCollider with a MeshCollider built from one flat quad at local z 0.01.
 * The quad matches the box's X and Y extent and its center. If there is no BoxCollider nothing
 * changes, and the action finishes either way.
 */
using UnityEngine;
using Object = UnityEngine.Object;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FF2_Viktor")]
    public class RZ_CreateMeshColliderFromBoxCollider : FsmStateAction
    {       
        public FsmOwnerDefault obj;
        
        BoxCollider _box;
        Vector3 _size;
        Vector3 _center;

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(this.obj);

            if ((_box = go.GetComponent<BoxCollider>()) != null)
            {
                // Half the size gives the corner offsets. A size of (2, 4) puts the corners at ±1
                // on X and ±2 on Y around the center, and the box's Z depth is dropped.
                _size = _box.size / 2;
                _center = _box.center;
                Object.Destroy(_box);

                Mesh msh = new Mesh();
                msh.name = "New_Mesh_For_Collider";

                msh.vertices = new Vector3[]
                {
                    new Vector3 (-_size.x+_center.x, -_size.y+_center.y, 0.01f),
                    new Vector3 (_size.x+_center.x, -_size.y+_center.y, 0.01f),
                    new Vector3 (_size.x+_center.x, _size.y+_center.y, 0.01f),
                    new Vector3 (-_size.x+_center.x, _size.y+_center.y, 0.01f)
                };
                msh.uv = new Vector2[]
                {
                    new Vector2 (0, 0),
                    new Vector2 (0, 1),
                    new Vector2(1, 1),
                    new Vector2 (1, 0)
                };
                // Two triangles, 0-2-1 and 0-3-2, cover the quad, and their winding decides which
                // side the normals face.
                msh.triangles = new int[] {0, 2, 1, 0, 3, 2};
                msh.RecalculateNormals();

                MeshCollider mshCol = go.AddComponent<MeshCollider>();
                mshCol.sharedMesh = msh;
            }

            Finish();
        }
    }

}
