// Stand-in for the Gaia drawing engine (GaiaDrawingEnginee): rooms, walls, double-face holes and floor marks of an Accurate design.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GaiaDrawingEnginee.Attachment;

namespace GaiaDrawingEnginee
{
    public class DrawingEnginee
    {
        public DrawingResult Result = new DrawingResult();
    }

    public class DrawingResult
    {
        public DrawingDataContext DataContext = new DrawingDataContext();
    }

    public class DrawingDataContext
    {
        public List<GaiaRoom> Rooms = new List<GaiaRoom>();
        public List<DoubleFaceAttachment> DoubleFaceAttachments = new List<DoubleFaceAttachment>();
        public List<RoomFloorMark> RoomFloorMarks = new List<RoomFloorMark>();

        public List<GaiaRoom> GetRooms() { return Rooms; }
        public List<DoubleFaceAttachment> GetDoubleFaceAttachments() { return DoubleFaceAttachments; }
        public List<RoomFloorMark> GetRoomFloorMarks() { return RoomFloorMarks; }

        public GaiaWall GetWall(string guid)
        {
            return Rooms.SelectMany(r => r.Walls).FirstOrDefault(w => w.GUID == guid);
        }

        public void AddRoom(GaiaRoom room) { Rooms.Add(room); }

        // Links the hole to the walls on both faces (added before it) and lists it on each of them.
        public void AddDoubleFaceAttachment(DoubleFaceAttachment attachment)
        {
            attachment.faceWall = GetWall(attachment.AttachedWallFaceGUID);
            attachment.backWall = GetWall(attachment.AttachedWallBackGUID);
            if (attachment.faceWall != null) attachment.faceWall.DoubleFaceAttachments.Add(attachment);
            if (attachment.backWall != null && attachment.backWall != attachment.faceWall) attachment.backWall.DoubleFaceAttachments.Add(attachment);
            DoubleFaceAttachments.Add(attachment);
        }

        public void AddRoomFloorMark(RoomFloorMark mark) { RoomFloorMarks.Add(mark); }
    }

    public class GaiaPoint
    {
        public double X, Y, Z;
        public GaiaPoint(double x, double y, double z) { X = x; Y = y; Z = z; }
        public Vector3 ToVector3() { return new Vector3((float)X, (float)Y, (float)Z); }
    }

    public class GaiaRoom
    {
        public string GUID;
        public List<GaiaWall> Walls = new List<GaiaWall>();
        public List<GaiaWall> GetWalls() { return Walls; }
        public void AddWall(GaiaWall wall) { wall.Room = this; Walls.Add(wall); }
    }

    public class GaiaWall
    {
        public string GUID;
        public GaiaRoom Room;
        public GaiaPoint StartingPoint, EndingPoint;
        public List<DoubleFaceAttachment> DoubleFaceAttachments = new List<DoubleFaceAttachment>();
        public List<DoubleFaceAttachment> GetDoubleFaceAttachments() { return DoubleFaceAttachments; }
    }

    // Size of a hole or floor mark, in metres.
    public class Specification
    {
        public double Length, Width;
    }

    public enum RoomFloorMarkType { Platform, AcBox, AirOutlet, Heater, AirReturn }

    public class RoomFloorMark
    {
        public RoomFloorMarkType RoomFloorMarkType;
        public Specification Specification = new Specification();
        public Vector3 Position;
    }
}

namespace GaiaDrawingEnginee.Attachment
{
    public enum AttachmentType { Window, Door, SlideDoor, VortexDoor, AlcoveBulkWall, 墙面双面孔 }

    public class DoubleFaceAttachment
    {
        public string GUID;
        public AttachmentType Type;
        public string AttachedWallFaceGUID, AttachedWallBackGUID;
        public GaiaWall faceWall, backWall;
        public double OffsetOfFaceWallLineStartingPoint, OffsetOfBackWallLineStartingPoint;
        public Specification Specification = new Specification();
    }
}
