/*
 * Fills the three children of trueFoodBuffer with random food copies. For each slot, OnEnter picks
 * a count, writes it as that child's name and instantiates count × truePlanatCount copies under
 * it. It switches to a new random child of FoodContainter at the start of every run of count
 * copies. In game mode the counts come from the rising ranges 1..firstLevel,
 * firstLevel+1..secondLevel and secondLevel+1..thirdLevel; otherwise every slot uses
 * 1..firstLevel.
 */
namespace HutongGames.PlayMaker.Actions
{
    using System;
    using UnityEngine;

    public class AN_SPA_LevelController : FsmStateAction
    {
        public FsmGameObject trueFoodBuffer;
        public FsmGameObject FoodContainter;
        [ArrayEditor(VariableType.Int, "", 0, 0, 65536)]
        public FsmInt firstLevel;
        public FsmInt secondLevel;
        public FsmInt thirdLevel;
        public FsmInt foodCount;
        public FsmInt truePlanatCount;
        public FsmBool gameMode;
        private GameObject _go;

        public override void OnEnter()
        {
            for (int i = 0; i < 3; i++)
            {
                if (this.gameMode.Value)
                {
                    switch (i)
                    {
                        case 0:
                            // Integer Random.Range excludes its maximum, so each upper bound gets
                            // +1.
                            this.foodCount.Value = UnityEngine.Random.Range(1, this.firstLevel.Value+1);
                            break;

                        case 1:
                            this.foodCount.Value = UnityEngine.Random.Range(this.firstLevel.Value + 1, this.secondLevel.Value+1);
                            break;

                        case 2:
                            this.foodCount.Value = UnityEngine.Random.Range(this.secondLevel.Value + 1, this.thirdLevel.Value+1);
                            break;
                    }
                }
                else
                {
                    // As in game mode, the +1 lets firstLevel itself be picked.
                    this.foodCount.Value = UnityEngine.Random.Range(1, this.firstLevel.Value + 1);
                }
                this.trueFoodBuffer.Value.transform.GetChild(i).gameObject.name = this.foodCount.Value + string.Empty;
                GameObject original = this.FoodContainter.Value.transform.GetChild(UnityEngine.Random.Range(0, this.FoodContainter.Value.transform.childCount)).gameObject;
                for (int j = 0; j < (this.foodCount.Value * this.truePlanatCount.Value); j++)
                {
                    // A count of 3 with truePlanatCount 2 makes six copies, taking a new source at
                    // j = 0 and j = 3.
                    if ((j % this.foodCount.Value) == 0)
                    {
                        original = this.FoodContainter.Value.transform.GetChild(UnityEngine.Random.Range(0, this.FoodContainter.Value.transform.childCount)).gameObject;
                    }
                    GameObject copy = UnityEngine.Object.Instantiate(original);
                    copy.transform.parent = this.trueFoodBuffer.Value.transform.GetChild(i);
                }
                // The last source chosen for the slot is detached, so the container loses it at
                // once even though Destroy takes effect later in the frame. Later picks draw from
                // the remaining children.
                original.transform.parent = null;
                UnityEngine.Object.Destroy(original);
            }
            base.Finish();
        }
    }
}
