/*
 * Splits a total number of pieces between two cases and pushes the split against the imbalance
 * from the previous round. A random shift moves pieces from one half to the other. When the
 * earlier counts differ by more than dispersionAll, the sign of the shift is forced so that the
 * case that had more pieces now gets fewer. A total of 3 uses a separate split.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
  public class AN_COO_PiecesManager : FsmStateAction
  {
    public override void OnEnter()
    {
      int pieceCount = this.numberOfPieces.Value;
      // A count of 2 is raised to 4 before the split.
      if (this.numberOfPieces.Value == 2)
        pieceCount += 2;
      // Integer Random.Range excludes its upper bound, so shift lies between -dispersionInRound
      // and dispersionInRound - 1.
      int shift = Random.Range(-this.dispersionInRound.Value, this.dispersionInRound.Value);
      if (this.numberOfPieces.Value != 3)
      {
        // Example: pieceCount 6, shift -2, previous counts 5 and 1, dispersionAll 2. The
        // difference of 4 exceeds 2, so shift becomes 2, the first case gets 1 and the second gets
        // 5.
        if (this.prevPiecesCountFirst.Value - this.prevPiecesCountSecond.Value > this.dispersionAll.Value)
          shift = Mathf.Abs(shift);
        else if (this.prevPiecesCountFirst.Value - this.prevPiecesCountSecond.Value < -this.dispersionAll.Value)
          shift = -Mathf.Abs(shift);
        this.piecesInFirstCase.Value = pieceCount / 2 - shift;
        // The second case takes the remainder, so the two counts always add up to pieceCount.
        this.piecesInSecondCase.Value = pieceCount - this.piecesInFirstCase.Value;
        this.Finish();
      }
      else
      {
        int secondCount = Random.RandomRange(1, 2);
        this.piecesInFirstCase.Value = pieceCount - secondCount;
        this.piecesInSecondCase.Value = pieceCount - this.piecesInFirstCase.Value;
        this.Finish();
      }
    }

    public FsmInt numberOfPieces;
    public FsmInt piecesInFirstCase;
    public FsmInt piecesInSecondCase;
    public FsmInt prevPiecesCountFirst;
    public FsmInt prevPiecesCountSecond;
    public FsmInt dispersionInRound;
    public FsmInt dispersionAll;
  }
}
