/*
 * Lays the children of a target object out on a grid of marker points taken from a ten-child mask
 * object, and either moves them there or only records the positions. The first child's rendered
 * bounds set one uniform scale for every child, and the layout spacing is measured from the
 * default mask before an optional parity mask may replace the markers. For six, seven or eight
 * children, some markers are reordered before the placement loop. Each child's position is the
 * local position of its marker, plus a horizontal shift that depends on the child count and a
 * depth of ten units per slot.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Level_Tools")]
    public class DK_LIFT_COMPOSE_MASK : FsmStateAction
    {
        
        #region Fields

		[RequiredField]
		[Tooltip("The GameObject to position.")]
		public FsmOwnerDefault FoodGroup;
        
		public FsmGameObject ComposeMask;
		public FsmGameObject ParityComposeMask;
		
		public FsmInt Count;
		
		[UIHint(UIHint.Variable)]
		[Tooltip("The Array Variable to use.")]
		public FsmArray SaveVectorArray;

        public FsmBool resetScale;
        public FsmBool makeBoxCollider;
        public FsmBool useParityMask;

        private Vector2 maxScale;
        	private Transform[] T = new Transform[10];
        

        #endregion

        public override void OnEnter()
        {
			// get the owner of the fsm
			
			      GameObject self = Fsm.GetOwnerDefaultTarget (FoodGroup);			
			
			      int selfChildCount = self.transform.childCount;
        

      for (int i = 0; i < 10; i++)
      {
        // The mask must have at least ten children, and only the first ten are used.
        T[i] = ComposeMask.Value.transform.GetChild(i);
      }
        float minX = T[0].position.x;
        // For example, markers 2 units apart with a local x scale of 1 give a delta of 1.
        float delta = (T[1].position.x - minX)/T[0].localScale.x/2; // find default delta
        maxScale = T[6].position-T[0].position;

        // Spacing and maxScale were already taken from the default mask, so swapping to the parity
        // mask changes only the marker positions.
        if(useParityMask.Value && selfChildCount%2==0 && selfChildCount > 5)
        {
            for (int i = 0; i < 10; i++)
            {
                T[i] = ParityComposeMask.Value.transform.GetChild(i);
            }
        }

        

        Count.Value = self.transform.childCount;

        Transform temp, temp1;

        Vector3 pos = new Vector3();
        
        //Один продукт
        if(Count.Value == 6)
        {
          // With six children, the marker order becomes 0,1,2,5,6,7,3,4,8,9.
          temp = T[3];
          temp1 = T[4];
          T[3] = T[5];
          T[4] = T[6];
          T[5] = T[7];
          T[6] = temp;
          T[7] = temp1;
        }
        //Два продукта
        if(Count.Value == 7)
        {
          // With seven children, the order becomes 0,1,2,3,5,6,7,4,8,9.
          temp = T[4];
          T[4] = T[5];
          T[5] = T[6];
          T[6] = T[7];
          T[7] = temp;
        }

        //Три продукта
        if(Count.Value == 8)
        {
          // With eight children, the order becomes 0,1,2,3,5,6,7,8,4,9.
          temp = T[4];
          T[4] = T[5];
          T[5] = T[6];
          T[6] = T[7];
          T[7] = T[8];
          T[8] = temp;
        }


        float scale = 0;
        int maskPos = 1; // mask counter
        Vector3 tempPos = new Vector3();
        float posX = 0; // temp var
        float posY = 0; // temp var
        float oneFoodDeltaX = T[1].position.x - minX;
        float oneFoodDeltaY = T[9].position.y - T[0].position.y;
        
        int divChildCount = Count.Value;
        if(Count.Value > 5)
        {
            divChildCount = (Count.Value/2)+1;
        }

         foreach (Transform food in self.transform)
        {
            Transform foodUI = food.GetChild(0);

          // Each child takes the marker at its slot index, so only ten children have a marker.
          temp = T[maskPos-1];
          
          if(maskPos == 1)
          {
            Bounds foodAllMesh = getBounds(foodUI.transform);
            // Computed from the first child only and reused for all. For example, maxScale (3,1)
            // and bounds (2,1) give min(2.25, 1.8) = 1.8.
            scale = Mathf.Min(maxScale.x * 1.5f / foodAllMesh.size.x, maxScale.y * 1.8f / foodAllMesh.size.y);
          }
          
          if (resetScale.Value)
          {
            foodUI.transform.localScale = new Vector3(scale,scale,0.01f);
          }

//-------------------------------Устанавливаем размер коллайдеру----------------
          
          if(makeBoxCollider.Value)
          {
            // The collider belongs to the group and is rewritten for every child, so the last
            // child's mesh size decides it. Above five children there are two rows of
            // ceil(Count/2) columns, so seven children give four columns.
            BoxCollider boxCollider = self.GetComponent<BoxCollider>();
            MeshFilter meshCur = foodUI.GetComponent<MeshFilter>();

            if(Count.Value <= 5)
            {
                boxCollider.size = new Vector3(meshCur.mesh.bounds.size.x * Count.Value, meshCur.mesh.bounds.size.y, 1);
                boxCollider.center = new Vector3(0, T[0].localPosition.y, 0);
            }
            else
            {
                double countChildDouble = (double)Count.Value;
                boxCollider.size = new Vector3(meshCur.mesh.bounds.size.x * (float)System.Math.Ceiling(countChildDouble/2), meshCur.mesh.bounds.size.y * 2, 1);
            }
            
            
          }
          
          foodUI.name = foodUI.name.Replace("(Clone)", string.Empty);
          
          if(Count.Value <= 5)
          {
            pos = Vector3.right * delta * (5 - Count.Value) + Vector3.forward * maskPos*10;
          }
          else
          {
            // Odd counts shift the later half further. With seven children, slots 5 and up shift
            // by 2·delta and earlier slots by 1·delta. With eight children, every slot shifts by
            // 1·delta.
            pos = Vector3.right * delta * (Count.Value%2!=0 ? maskPos >= (Count.Value+3)/2 ? 5-Count.Value/2 : 4-Count.Value/2 : 5-Count.Value/2) + Vector3.forward * maskPos*10;

          }

          //----------------CODE START
          if(pos.x < 0)
          {
              // Both branches add the magnitude of the offset.
              posX = temp.localPosition.x - pos.x;
          }
          else
          {
              posX = temp.localPosition.x + pos.x;
          }
          if(pos.y < 0)
          {
              posY = temp.localPosition.y - pos.y;
          }
          else
          {
              posY = temp.localPosition.y + pos.y;
          }
          
          tempPos = new Vector3(posX, posY, temp.localPosition.z);
          // When an array is bound, positions are appended to what it already holds, and the
          // children are neither moved nor activated.
          if(!SaveVectorArray.IsNone)
          {
            SaveVectorArray.Resize(SaveVectorArray.Length + 1);
            SaveVectorArray.Set(SaveVectorArray.Length-1, tempPos);
          }
          else
          {
            food.localPosition = tempPos;
            food.gameObject.SetActive(true);
          }
          
          //---------------/CODE END
          maskPos++;

        }
          Finish(); // IMPORTANT! finish the action
        }

    /// <summary>
    /// Returns the world-space union of all renderers under t, starting from a zero-size box at t's
    /// position, so that point is always included. With no renderers, the result has zero size.
    /// </summary>
    private Bounds getBounds(Transform t)
    {
      Renderer[] ts = t.GetComponentsInChildren<Renderer>();
      
      Bounds b = new Bounds(t.transform.position, Vector3.zero);
      if (ts.Length<1)
        return b;

      foreach(Renderer aT in ts)
      {
        b = add(b, aT.bounds);
      }
      return b;
    }

    private Bounds add(Bounds b1, Bounds b2)
    {
      // Merges two boxes by taking the per-axis minimum of the mins and maximum of the maxes.
      Vector3 v1 = new Vector3(Mathf.Min(b1.min.x, b2.min.x), Mathf.Min(b1.min.y, b2.min.y), Mathf.Min(b1.min.z, b2.min.z));
      Vector3 v2 = new Vector3(Mathf.Max(b1.max.x, b2.max.x), Mathf.Max(b1.max.y, b2.max.y), Mathf.Max(b1.max.z, b2.max.z));
      Bounds result = new Bounds((v2 + v1) / 2, v2 - v1);
      return result;
    }

    }
}
