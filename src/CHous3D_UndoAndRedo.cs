using System.Collections.Generic;

/// <summary>
/// 3D 操作的撤销与重做记录（每条为一次操作的 JSON）。
/// </summary>
public class CHous3D_UndoAndRedo
{
    static CHous3D_UndoAndRedo instance;
    public static CHous3D_UndoAndRedo Instance
    {
        get
        {
            if (instance == null) instance = new CHous3D_UndoAndRedo();
            return instance;
        }
    }

    public List<string> undoList = new List<string>();
    public List<string> redoList = new List<string>();

    /// <summary>清空全部撤销与重做记录。</summary>
    public void fnDestroyListAll()
    {
        undoList.Clear();
        redoList.Clear();
    }
}
