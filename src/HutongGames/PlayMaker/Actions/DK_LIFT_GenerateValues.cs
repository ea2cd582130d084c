/*
 * Builds a randomized round of three entries. For each entry k, it draws a distinct food number, a
 * distinct stage from 1–3 (three stages together form a permutation), and three answer choices for
 * that food number: the number itself, a larger one and a smaller one, shuffled into one of six
 * orders. The results are appended to the bound arrays, and then the stages are copied, rotated,
 * into a fourth array.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FF3_Dev")]
    public class DK_LIFT_GenerateValues : FsmStateAction
    {
      public FsmInt MaxValue = new FsmInt { UseVariable = true };
      [UIHint(UIHint.Variable)]
      [Tooltip("The Array Variable to use.")]
		  public FsmArray SaveGiriArray;
      [UIHint(UIHint.Variable)]
      [Tooltip("The Array Variable to use.")]
      public FsmArray SaveFoodNumsArray;
      [UIHint(UIHint.Variable)]
      [Tooltip("The Array Variable to use.")]
      public FsmArray SaveStageArray;
      [UIHint(UIHint.Variable)]
      [Tooltip("The Array Variable to use.")]
		  public FsmArray SaveFoodStageArray;
      
      private int[] _foodCheckBuff = new int[3];
      private int[] _stageCheckBuff = new int[3];
      
      public override void OnEnter()
      {
        // Fresh zeroed buffers on each entry keep earlier runs from blocking values, and zero
        // never collides because every drawn value is at least 1.
        _stageCheckBuff=new int[3];
        _foodCheckBuff=new int[3];
        
        for(int k = 0; k < 3; k ++)
        {
          MakeFoodNums(k);
          MakePositions(k);
          MakeEtapGiry(_foodCheckBuff[k]);
        }

        // Writes slots 0–2 with the first three stage entries, rotated as third, first, second.
        // For example, stages [3,1,2] give [2,3,1].
        SaveFoodStageArray.Resize(SaveFoodStageArray.Length + 3);
        SaveFoodStageArray.Set(0, SaveStageArray.Values[2]);
        SaveFoodStageArray.Set(1, SaveStageArray.Values[0]);
        SaveFoodStageArray.Set(2, SaveStageArray.Values[1]);
        Finish();
      }

      public void MakeFoodNums(int k)
      {
        int FoodNum = 0;
        // The integer Random.Range excludes its upper bound, so values run from 2 to MaxValue−1.
        // Three distinct values need MaxValue of at least 5, or the retry recursion never ends.
        FoodNum = Random.Range(2, MaxValue.Value);

        if (_foodCheckBuff.Contains(FoodNum))
        {
          MakeFoodNums(k);
        }
        else
        {
          _foodCheckBuff[k] = FoodNum;
          SaveFoodNumsArray.Resize(SaveFoodNumsArray.Length + 1);
          SaveFoodNumsArray.Set(SaveFoodNumsArray.Length-1, FoodNum);
        }
      }
      public void MakePositions(int k)
      {
        int GM = 0;
        // Only 1, 2 and 3 are possible, so the three calls always produce a permutation of them.
        GM = Random.Range(1, 4);

        if (_stageCheckBuff.Contains(GM))
        {
          MakePositions(k);
        }
        else
        {
          _stageCheckBuff[k] = GM;
          SaveStageArray.Resize(SaveStageArray.Length + 1);
          SaveStageArray.Set(SaveStageArray.Length-1, GM);
        }
      }

      public void MakeEtapGiry(int trueNum)
      {
        int[] totalGiri = new int[3];
        int typeGiri = Random.Range(1, 7);

          totalGiri[0] = trueNum; 
          // The larger choice falls in trueNum+1..MaxValue, which is never empty because trueNum ≤
          // MaxValue−1.
          totalGiri[1] = Random.Range(trueNum + 1, MaxValue.Value + 1); 
          // The smaller choice falls in 1..trueNum−1, which is never empty because trueNum ≥ 2.
          totalGiri[2] = Random.Range(1, trueNum);
          switch (typeGiri)
          {
            case 1:
              // Each case writes the last three slots from the end backward. Case 1 therefore
              // leaves them as smaller, larger, correct.
              SaveGiriArray.Resize(SaveGiriArray.Length + 3);
              SaveGiriArray.Set(SaveGiriArray.Length-1, totalGiri[0]);
              SaveGiriArray.Set(SaveGiriArray.Length-2, totalGiri[1]);
              SaveGiriArray.Set(SaveGiriArray.Length-3, totalGiri[2]);
              break;
            case 2:
              SaveGiriArray.Resize(SaveGiriArray.Length + 3);
              SaveGiriArray.Set(SaveGiriArray.Length-1, totalGiri[1]);
              SaveGiriArray.Set(SaveGiriArray.Length-2, totalGiri[0]);
              SaveGiriArray.Set(SaveGiriArray.Length-3, totalGiri[2]);
              break;
            case 3:
              SaveGiriArray.Resize(SaveGiriArray.Length + 3);
              SaveGiriArray.Set(SaveGiriArray.Length-1, totalGiri[1]);
              SaveGiriArray.Set(SaveGiriArray.Length-2, totalGiri[2]);
              SaveGiriArray.Set(SaveGiriArray.Length-3, totalGiri[0]);
              
              break;
            case 4:
              SaveGiriArray.Resize(SaveGiriArray.Length + 3);
              SaveGiriArray.Set(SaveGiriArray.Length-1, totalGiri[0]);
              SaveGiriArray.Set(SaveGiriArray.Length-2, totalGiri[2]);
              SaveGiriArray.Set(SaveGiriArray.Length-3, totalGiri[1]);
              break;
            case 5:
              SaveGiriArray.Resize(SaveGiriArray.Length + 3);
              SaveGiriArray.Set(SaveGiriArray.Length-1, totalGiri[2]);
              SaveGiriArray.Set(SaveGiriArray.Length-2, totalGiri[1]);
              SaveGiriArray.Set(SaveGiriArray.Length-3, totalGiri[0]);
              
              break;
            case 6:
              SaveGiriArray.Resize(SaveGiriArray.Length + 3);
              SaveGiriArray.Set(SaveGiriArray.Length-1, totalGiri[2]);
              SaveGiriArray.Set(SaveGiriArray.Length-2, totalGiri[0]);
              SaveGiriArray.Set(SaveGiriArray.Length-3, totalGiri[1]);
              break;
          }
      }
    }
}
