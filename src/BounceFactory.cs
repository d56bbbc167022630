/*
 * Turns an entity type code into the matching block or prop instance. This lets generated or saved
 * level data become live entities. Unrecognised codes give null, so callers must check the result.
 */
using UnityEngine;
using UnityEngine.UI;

public class BounceFactory
{
    public BounceFactory()
    {
    }
	//创建方块
    public static BaseBlock CreateBaseBlockByType(int type, int number, int row, int column, GamingScene scene)
    {
        BaseBlock res = null;
        switch (type)
        {
            case (int)EntityType.Square:
                res = new SquareBlock(number, row, column, scene);
                break;
            case (int)EntityType.TriangleBL:
                res = new TriangleBL(number, row, column, scene);
                break;
            case (int)EntityType.TriangleBR:
                res = new TriangleBR(number, row, column, scene);
                break;
            case (int)EntityType.TriangleTL:
                res = new TriangleTL(number, row, column, scene);
                break;
            case (int)EntityType.TriangleTR:
                res = new TriangleTR(number, row, column, scene);
                break;
            // Any other code, props included, returns null.
            default:
                break;
        }
        return res;
    }

	//创建道具
    public static BaseProp CreateBasePropByType(int type, int row, int column, GamingScene scene)
    {
        BaseProp res = null;
        switch (type)
        {
			case (int)EntityType.AddBallItem: //加球
                res = new AddBallProp(row, column, scene);
                break;
			case (int)EntityType.AddStarItem: //加星星
                res = new AddStarProp(row, column, scene);
                break;
            case (int)EntityType.CopyBall: //复制球
                res = new CopyBallProp(row, column, scene);
                break;
            case (int)EntityType.ScatterBall: //爆球
                res = new ScatterProp(row, column, scene);
                break;
            case (int)EntityType.RaycastPropR: //水平射线
                res = new RaycastPropR(row, column, scene);
                break;
            case (int)EntityType.RaycastPropC: //垂直射线
                res = new RaycastPropC(row, column, scene);
                break;
            case (int)EntityType.ReboundProp:  //弹墙
                res = new ReboundProp(row, column, scene);
                break;
            case (int)EntityType.DeadProp:  //死球
                res = new DeadProp(row, column, scene);
                break;
            // Block codes and unknown codes fall through to null here.
            default:
                break;
        }
        return res;
    }
}
