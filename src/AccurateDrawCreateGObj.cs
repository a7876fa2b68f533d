using System.Collections.Generic;
using UnityEngine;
using GaiaDrawingEnginee;
using GaiaDrawingEnginee.Attachment;

/// <summary>
/// 精度版方案在绘图引擎中的数据：房间、墙（场景单位，X/Z 平面）、双面孔洞、地面标记。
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
    /// 用方案重建绘图引擎的数据。精度版中每个房间列出自己那一面墙（各有 GUID）：孔洞所在的墙与
    /// 另一房间中两端相同的墙是同一堵墙的两面，同一孔洞（同一 GUID）只建一次；孔洞的偏移是其中心到墙起点的距离。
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
                if (wall == null)
                {
                    continue;
                }
                GaiaWall gaiaWall = new GaiaWall { GUID = guid, StartingPoint = Point(wall.BeginX, wall.BeginY), EndingPoint = Point(wall.EndX, wall.EndY) };
                gaiaRoom.AddWall(gaiaWall);
                walls.Add(gaiaWall);
            }
            context.AddRoom(gaiaRoom);

            if (room.FloorMarkList == null)
            {
                continue;
            }
            foreach (RoomMarkDto mark in room.FloorMarkList)
            {
                // 标记编码同 CreateCADResult：地台 7，空调箱 5，出风口 2，暖气 3，回风口 4
                int index = System.Array.IndexOf(new[] { 7, 5, 2, 3, 4 }, mark.MarkType);
                if (index < 0)
                {
                    continue;
                }
                RoomFloorMark floorMark = new RoomFloorMark { RoomFloorMarkType = (RoomFloorMarkType)index, Position = new Vector3(ShareMethods.ToScene(mark.X), 0, ShareMethods.ToScene(mark.Y)) };
                floorMark.Specification.Length = ShareMethods.ToScene(mark.Length);
                floorMark.Specification.Width = ShareMethods.ToScene(mark.Width);
                context.AddRoomFloorMark(floorMark);
            }
        }

        foreach (GaiaWall face in walls)
        {
            RoomWallDto wall = dto.WallList.Find(w => w != null && w.gUID == face.GUID);
            if (wall == null)
            {
                continue;
            }
            foreach (RoomWallHoleDto hole in wall.WallHoleList)
            {
                if (hole == null || hole.DeleteStatus == (int)EBoolean.True || context.GetDoubleFaceAttachments().Exists(a => a.GUID == hole.gUID))
                {
                    continue;
                }
                GaiaWall back = walls.Find(w => w.Room != face.Room && SameLine(w, face));
                double length = Vector3.Distance(face.StartingPoint.ToVector3(), face.EndingPoint.ToVector3());
                double offset = ShareMethods.ToScene(hole.Offset + hole.Width / 2);
                DoubleFaceAttachment attachment = new DoubleFaceAttachment();
                attachment.GUID = hole.gUID;
                // 两面都在房间里的墙上的孔是墙面双面孔，否则按 HoleType：窗 1，门 0 与洞口 2
                attachment.Type = back != null ? AttachmentType.墙面双面孔 : hole.HoleType == 1 ? AttachmentType.Window : AttachmentType.Door;
                attachment.AttachedWallFaceGUID = face.GUID;
                attachment.OffsetOfFaceWallLineStartingPoint = offset;
                if (back != null)
                {
                    attachment.AttachedWallBackGUID = back.GUID;
                    attachment.OffsetOfBackWallLineStartingPoint = Close(back.StartingPoint, face.StartingPoint) ? offset : length - offset;
                }
                attachment.Specification.Length = ShareMethods.ToScene(hole.Width);
                attachment.Specification.Width = ShareMethods.ToScene(wall.Thickness);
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
