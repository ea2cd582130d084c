/*
 * Builds test geometry with the shared AG_MeshGen generator that Start caches. Start draws num
 * dotted lines at even angular steps from angle0. createPizza instead lays out groups 500 units
 * apart along x, with group i holding sectors 0 to i.
 */
using UnityEngine;
 
public class AG_PIC_testMesh : MonoBehaviour {
    public Vector2[] uv;  
	AG_MeshGen _MG;
	public float		angle0;
	public int			num;
	public Vector2		size;
	public Material		mat0;
	public Material		matRed;
	Material mat;
	void Start () {
		_MG = AG_MeshGen.instance;
		createDotLiness();
	}


	void createPizza()
	{
		mat =  GetComponent<MeshRenderer>().material;
		for(int i=0; i<num; i++)
		{
			GameObject obj=new GameObject();
			obj.transform.position= Vector3.right*i*500.0f;
			obj.name="Pizza "+i;
			obj.AddComponent<MeshRenderer>().material  = mat;
			if(i!=num-1)
			{
				// The group's own mesh runs from the end of its last sector back to angle0; with
				// num=4 and angle0=0, group 1 spans 180 to 0.
				obj.AddComponent<MeshFilter>().mesh = _MG.AngleMesh(Vector2.one/2, size, angle0+360.0f/num*(i+1), angle0, 0 );
			}
			for(int j=0; j<i+1; j++)
			{
				GameObject obj1=new GameObject();
				obj1.transform.parent=obj.transform;
				obj1.transform.localPosition=Vector3.zero;
				obj1.AddComponent<MeshRenderer>().material = mat;
				obj1.name="Sector "+j;
				obj1.AddComponent<MeshFilter>().mesh = _MG.AngleMesh(Vector2.one/2, size, angle0+360.0f/num*j, angle0+360.0f/num*(j+1)
					,5);
			}
		
		}
	}
	void createDotLiness()
	{
		for(int i=0; i<num; i++)
		{
			GameObject obj=new GameObject();
			obj.transform.position= gameObject.transform.position-Vector3.forward;
			// Rotates about z by 90 minus the line's angle; num=4 and angle0=0 give 90, 0, -90 and
			// -180 degrees.
			obj.transform.Rotate(Vector3.forward*(90-(angle0+360.0f/num*i)));
			obj.AddComponent<MeshFilter>().mesh  = _MG.GenerateDottedLine(gameObject,size, Vector2.one/2,angle0+360.0f/num*i,64.0f,64.0f,0.2f);
			// Only the first line, at angle0, uses matRed.
			obj.AddComponent<MeshRenderer>().material=i!=0? mat0:matRed;	
			obj.transform.localScale=new Vector3(1,3,1);
		}
	}
}
