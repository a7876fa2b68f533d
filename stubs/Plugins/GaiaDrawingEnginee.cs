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
        readonly List<GaiaRoom> rooms = new List<GaiaRoom>();
        readonly List<DoubleFaceAttachment> doubleFaceAttachments = new List<DoubleFaceAttachment>();
        readonly List<RoomFloorMark> roomFloorMarks = new List<RoomFloorMark>();

        public List<GaiaRoom> GetRooms() { return rooms; }
        public List<DoubleFaceAttachment> GetDoubleFaceAttachments() { return doubleFaceAttachments; }
        public List<RoomFloorMark> GetRoomFloorMarks() { return roomFloorMarks; }

        public GaiaWall GetWall(string guid)
        {
            return rooms.SelectMany(r => r.GetWalls()).FirstOrDefault(w => w.GUID == guid);
        }

        public void AddRoom(GaiaRoom room) { rooms.Add(room); }

        // Links the hole to the walls on both faces (added before it) and lists it on each of them.
        public void AddDoubleFaceAttachment(DoubleFaceAttachment attachment)
        {
            attachment.faceWall = GetWall(attachment.AttachedWallFaceGUID);
            attachment.backWall = GetWall(attachment.AttachedWallBackGUID);
            if (attachment.faceWall != null) attachment.faceWall.GetDoubleFaceAttachments().Add(attachment);
            if (attachment.backWall != null && attachment.backWall != attachment.faceWall) attachment.backWall.GetDoubleFaceAttachments().Add(attachment);
            doubleFaceAttachments.Add(attachment);
        }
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
        readonly List<GaiaWall> walls = new List<GaiaWall>();
        public List<GaiaWall> GetWalls() { return walls; }
        public void AddWall(GaiaWall wall) { wall.Room = this; walls.Add(wall); }
    }

    public class GaiaWall
    {
        public string GUID;
        public GaiaRoom Room;
        public GaiaPoint StartingPoint, EndingPoint;
        readonly List<DoubleFaceAttachment> doubleFaceAttachments = new List<DoubleFaceAttachment>();
        public List<DoubleFaceAttachment> GetDoubleFaceAttachments() { return doubleFaceAttachments; }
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
