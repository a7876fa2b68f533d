// Stand-in for LantaviaUnityShare: the CAD floor-plan DTOs sent as JSON (lengths in decimetres).
using System.Collections.Generic;

namespace LantaviaUnityShare
{
    public class CADResult
    {
        public string HouseName;
        public List<CADRoom> Rooms;
        public List<CADLandMark> LandMarks;
        public List<CADWall> ExteriorWalls;
    }

    public class CADRoom
    {
        public string RoomName;
        public List<CADWall> Walls;
    }

    public class CADWall
    {
        public double interiorBeginX, interiorBeginY, interiorEndX, interiorEndY;
    }

    public class CADLandMark
    {
        public int CurrentType;
        public double CurrentLen, CurrentWidth;
        public double CentralX, CentralY;
        public int RotationAngle;
    }
}
