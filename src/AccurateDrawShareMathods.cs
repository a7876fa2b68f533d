using GaiaDrawingEnginee;

/// <summary>
/// Shared look-ups for Accurate designs (the drawing engine).
/// </summary>
public class AccurateDrawShareMathods
{
    public static AccurateDrawShareMathods current = new AccurateDrawShareMathods();

    /// <summary>The drawing engine's wall with the wall's GUID, or null.</summary>
    public GaiaWall GetGaiaWallByWallGUID(string wallGUID)
    {
        return AccurateDrawCreateGObj.current.drawingEnginee.Result.DataContext.GetWall(wallGUID);
    }
}
