using System.Collections.Generic;
using UnityEngine;
using GaiaDrawingEnginee;
using GaiaDrawingEnginee.Attachment;

/// <summary>
/// An Accurate design in the drawing engine: its rooms, walls (scene units, X/Z plane) and the holes
/// between two rooms.
/// </summary>
public class AccurateDrawCreateGObj : MonoBehaviour
{
    public static AccurateDrawCreateGObj current;

    public DrawingEnginee drawingEnginee = new DrawingEnginee();

    void Awake()
    {
        current = this;
    }

    /// <summary>
    /// Rebuilds the engine's data from the design. In an Accurate design each room lists its own face
    /// of a wall (each with its GUID); two faces in different rooms with the same ends are one wall,
    /// and a hole in it becomes one 墙面双面孔 joining the two faces.
    /// </summary>
    public void FillDrawingEnginee(HouseLayoutSolutionDto dto)
    {
        drawingEnginee = new DrawingEnginee();
        DrawingDataContext context = drawingEnginee.Result.DataContext;
        List<GaiaWall> walls = new List<GaiaWall>();
        foreach (RoomDto room in dto.RoomList)
        {
            if (room == null || room.DeleteStatus == (int)EBoolean.True)
            {
                continue;
            }
            GaiaRoom gaiaRoom = new GaiaRoom { GUID = room.gUID };
            foreach (string guid in room.WallGUIDList)
            {
                RoomWallDto wall = dto.WallList.Find(w => w != null && w.gUID == guid);
                // 两面都在本房间的墙立在房间里，不是房间的边
                if (wall == null || wall.WallMeshARoomGUID == room.gUID && wall.WallMeshBRoomGUID == room.gUID)
                {
                    continue;
                }
                GaiaWall gaiaWall = new GaiaWall { GUID = guid, StartingPoint = Point(wall.BeginX, wall.BeginY), EndingPoint = Point(wall.EndX, wall.EndY) };
                gaiaRoom.AddWall(gaiaWall);
                walls.Add(gaiaWall);
            }
            context.AddRoom(gaiaRoom);
        }

        foreach (GaiaWall face in walls)
        {
            GaiaWall back = walls.Find(w => w.Room != face.Room && SameLine(w, face));
            if (back == null)
            {
                continue;
            }
            // 同一孔洞列在两面墙上，只建一次
            foreach (RoomWallHoleDto hole in dto.WallList.Find(w => w != null && w.gUID == face.GUID).WallHoleList)
            {
                if (hole == null || hole.DeleteStatus == (int)EBoolean.True || context.GetDoubleFaceAttachments().Exists(a => a.GUID == hole.gUID))
                {
                    continue;
                }
                DoubleFaceAttachment attachment = new DoubleFaceAttachment();
                attachment.GUID = hole.gUID;
                attachment.Type = AttachmentType.墙面双面孔;
                attachment.AttachedWallFaceGUID = face.GUID;
                attachment.AttachedWallBackGUID = back.GUID;
                context.AddDoubleFaceAttachment(attachment);
            }
        }
    }

    static GaiaPoint Point(double x, double y)
    {
        return new GaiaPoint(ShareMethods.ToScene(x), 0, ShareMethods.ToScene(y));
    }

    static bool SameLine(GaiaWall a, GaiaWall b)
    {
        return (Close(a.StartingPoint, b.StartingPoint) && Close(a.EndingPoint, b.EndingPoint))
            || (Close(a.StartingPoint, b.EndingPoint) && Close(a.EndingPoint, b.StartingPoint));
    }

    static bool Close(GaiaPoint a, GaiaPoint b)
    {
        return Vector3.Distance(a.ToVector3(), b.ToVector3()) < 0.001f;
    }
}
