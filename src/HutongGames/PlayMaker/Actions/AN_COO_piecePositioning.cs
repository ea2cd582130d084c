/*
 * Lays out one row for a food: the food itself first, then countOfPieces copies of the piece
 * prefab with plus signs. All of them are placed relative to the bounds of the renderer on the
 * owner's first child. A wide background divides its width and height by 7 to get the spacing; a
 * tall one divides by 5.5 and 9. Each row sits under the owner's child at index foodNumber, with
 * pieces and plus signs grouped under "Pieces" and "Plus" holders. The whole loop runs inside
 * OnEnter, so the row is built in one frame.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
  public class AN_COO_piecePositioning : FsmStateAction
  {
    public override void OnEnter()
    {
      this.go = this.Fsm.GetOwnerDefaultTarget(this.owner);
      this.bounds = this.go.transform.GetChild(0).GetComponent<Renderer>().bounds;
      // Example: bounds of 700 by 300 count as wide and give a spacing of 100 by about 42.9.
      if (this.bounds.size.x > this.bounds.size.y)
        this.piecesSpace = new Vector2(this.bounds.size.x / 7f, this.bounds.size.y / 7f);
      else
        this.piecesSpace = new Vector2(this.bounds.size.x / 5.5f, this.bounds.size.y / 9f);
            // Runs countOfPieces + 1 times: i 0 places the food and i 1 to countOfPieces create
            // pieces. i is a field, reset to 0 afterwards so the next entry starts over.
            while (this.i < this.countOfPieces.Value + 1)
      {
        if (this.i == 0)
          this.isntant(this.i, true);
        else
          this.isntant(this.i, false);
        this.curTime = 0.0f;
        ++this.i;
      }
      this.i = 0;
      this.Finish();
    }

    private void isntant(int i, bool originFood)
    {
      // Wide and tall backgrounds use different offsets. The plus height comes from PlusOffset.y
      // for wide rows and from PlusOffsetLongY for tall ones.
      if (this.bounds.size.x > this.bounds.size.y)
      {
        this.deltaX = 40f;
        this.deltaY = 0.935f;
        this.offY = this.PlusOffset.Value.y;
      }
      else
      {
        this.deltaX = 10f;
        this.deltaY = 0.885f;
        this.offY = this.PlusOffsetLongY.Value;
      }
      if (!originFood)
      {
        this.inst = Object.Instantiate(this.pieces.Value);
        this.plus = Object.Instantiate(this.plusGO.Value);
        GameObject piecesHolder;
        GameObject plusHolder;
        // The holders are created when the slot has exactly one child, which is the case right
        // after i 0 parents the food into an empty slot. Later calls find the holders by name.
        if (this.go.transform.GetChild(this.foodNumber.Value).childCount == 1)
        {
          piecesHolder = new GameObject();
          piecesHolder.name = "Pieces";
          piecesHolder.transform.parent = this.go.transform.GetChild(this.foodNumber.Value);
          plusHolder = new GameObject();
          plusHolder.name = "Plus";
          plusHolder.transform.parent = this.go.transform.GetChild(this.foodNumber.Value);
        }
        else
        {
          piecesHolder = this.go.transform.GetChild(this.foodNumber.Value).Find("Pieces").gameObject;
          plusHolder = this.go.transform.GetChild(this.foodNumber.Value).Find("Plus").gameObject;
        }
        // A piece's x is min.x - deltaX + spacing.x * (i + 1 + startTabX); with min.x 0, deltaX
        // 40, spacing 100 and startTabX 0, piece 1 sits at 160. y steps down by spacing.y for each
        // foodNumber, scaled by startTabY, and z is 10 less than the owner's z.
        this.inst.transform.position = new Vector3(this.bounds.min.x - this.deltaX + this.piecesSpace.x * (i + 1) + this.piecesSpace.x * this.startTabX.Value, this.bounds.max.y * this.deltaY - this.piecesSpace.y * (this.foodNumber.Value - 0.85f) * this.startTabY.Value, this.go.transform.position.z - 10f);
        // The plus uses i + PlusOffset.x where the piece uses i + 1. Only iterations with i below
        // countOfPieces move their plus.
        if (i < this.countOfPieces.Value)
        {
          this.plus.transform.position = new Vector3(this.bounds.min.x - this.deltaX + this.piecesSpace.x * (i + this.PlusOffset.Value.x) + this.piecesSpace.x * this.startTabX.Value, this.bounds.max.y * this.offY - this.piecesSpace.y * (this.foodNumber.Value - 0.85f) * this.startTabY.Value, this.go.transform.position.z - 10f);
        }
        this.inst.transform.SetParent(piecesHolder.transform);
        this.plus.transform.SetParent(plusHolder.transform);
        this.inst.transform.localScale = new Vector3(this.InstScale.Value, this.InstScale.Value, 0.1f);
        Material material = this.pieces.Value.GetComponent<MeshRenderer>().material;
        MeshRenderer instRenderer = this.inst.GetComponent<MeshRenderer>();
        // Each piece gets a new material built from the prefab's shader. Only the main texture,
        // its offset and scale, and the _Line texture are copied over.
        instRenderer.material = new Material(this.pieces.Value.GetComponent<MeshRenderer>().material.shader);
        instRenderer.material.mainTexture = material.mainTexture;
        instRenderer.material.mainTextureOffset = material.mainTextureOffset;
        instRenderer.material.mainTextureScale = material.mainTextureScale;
        instRenderer.material.SetTexture("_Line", material.GetTexture("_Line"));
      }
      else
      {
        // The food is placed 25 to the right of bounds min, with an extra 0.15 tab, at the same
        // row height as the pieces. Its z is 50 less than the owner's z, compared with 10 for the
        // pieces.
        this.food.Value.transform.position = new Vector3(this.bounds.min.x + 25f + this.piecesSpace.x * i + this.piecesSpace.x * (this.startTabX.Value + 0.15f), this.bounds.max.y * this.deltaY - this.piecesSpace.y * (this.foodNumber.Value - 0.85f) * this.startTabY.Value, this.go.transform.position.z - 50f);
        if (this.isHorizontal.Value)
          this.food.Value.transform.Rotate(0.0f, 0.0f, -90f);
        this.food.Value.transform.SetParent(this.go.transform.GetChild(this.foodNumber.Value));
        this.food.Value.GetComponent<Renderer>().material.shader = Shader.Find("BelderoUber/RGBA/T/Blend: Alpha");
        Debug.Log(this.food.Value.GetComponent<Renderer>().material.shader.name);
      }
    }

    public FsmOwnerDefault owner;
    public FsmGameObject food;
    public FsmInt countOfPieces;
    public FsmInt foodNumber;
    public FsmGameObject pieces;
    public FsmGameObject plusGO;
    public FsmFloat time;
    public FsmBool isHorizontal;
    public FsmFloat startTabX;
    public FsmFloat startTabY;
    public FsmFloat InstScale;
    public FsmVector2 PlusOffset;
    public FsmFloat PlusOffsetLongY;
    private GameObject go;
    private GameObject inst;
    private GameObject plus;
    private Bounds bounds;
    private Vector2 piecesSpace;
    private Color color;
    private float deltaX;
    private float deltaY;
    private float offY;
    private float curTime;
    private int i;
  }
}
