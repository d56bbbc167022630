/*
 * Five block shapes that differ only in entity type code, block sheet row key and label position.
 * The square's label sits at the centre. Each triangle's label is offset 0.2 on both axes, with x
 * and y signs that differ by class.
 */
using UnityEngine;

public class SquareBlock : BaseBlock
{
    public SquareBlock(int number, int row, int column, GameScene scene)
        : base(number, row, column, (int)EntityType.Square, scene, 10001)
    {
        uiInfo.gameObject.transform.localPosition = Vector3.zero;
    }
}

public class TriangleBL : BaseBlock
{
    public TriangleBL(int number, int row, int column, GameScene scene)
        : base(number, row, column, (int)EntityType.TriangleBL, scene, 10004)
    {
        // Negative x and y move the label down and to the left.
        uiInfo.gameObject.transform.localPosition = new Vector2(-0.2f, -0.2f);
    }
}

public class TriangleBR : BaseBlock
{
    public TriangleBR(int number, int row, int column, GameScene scene)
        : base(number, row, column, (int)EntityType.TriangleBR, scene, 10005)
    {
        // Positive x with negative y moves the label down and to the right.
        uiInfo.gameObject.transform.localPosition = new Vector2(0.2f, -0.2f);
    }
}

public class TriangleTL : BaseBlock
{
  public TriangleTL(int number, int row, int column,GameScene scene) : base(number, row, column, (int)EntityType.TriangleTL, scene, 10006)
    {
        // Negative x with positive y moves the label up and to the left.
        uiInfo.gameObject.transform.localPosition = new Vector2(-0.2f, 0.2f);
    }
}

public class TriangleTR : BaseBlock
{
    public TriangleTR(int number, int row, int column, GameScene scene) : base(number, row, column, (int)EntityType.TriangleTR, scene, 10007)
    {
        // Positive x and y move the label up and to the right.
        uiInfo.gameObject.transform.localPosition = new Vector2(0.2f, 0.2f);
    }
}
