using System.Collections.Generic;

/// <summary>
/// The undo and redo records of the 3D view.
/// </summary>
public class CHous3D_UndoAndRedo
{
    public static readonly CHous3D_UndoAndRedo Instance = new CHous3D_UndoAndRedo();

    List<string> undoList = new List<string>();
    List<string> redoList = new List<string>();

    /// <summary>Drops every undo and redo record.</summary>
    public void fnDestroyListAll()
    {
        undoList.Clear();
        redoList.Clear();
    }
}
