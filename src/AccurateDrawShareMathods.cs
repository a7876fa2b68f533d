using GaiaDrawingEnginee;

/// <summary>
/// 精度版（绘图引擎）的共用查找。
/// </summary>
public class AccurateDrawShareMathods
{
    public static AccurateDrawShareMathods current = new AccurateDrawShareMathods();

    /// <summary>绘图引擎中 GUID 为该墙 GUID 的墙，没有则为 null。</summary>
    public GaiaWall GetGaiaWallByWallGUID(string wallGUID)
    {
        return AccurateDrawCreateGObj.current.drawingEnginee.Result.DataContext.GetWall(wallGUID);
    }
}
