/*
 * Builds the cloud-render request for the selected rooms of the current program.
 * CreateCloudRenderResult fills a single CloudRenderResult with camera, floor points, walls,
 * products, lights, markings, skirting and crown lines, wall border triangles and the neighbouring
 * rooms seen through holes, then serializes it with LitJson and hands the string to
 * CSencesController. The per-room builders append to or overwrite fields on that shared result, so
 * the order of the calls decides which values survive. SetHoleRelationRoom runs most of the same
 * builders again on a fresh result for each adjoining room. The outline tracing reads
 * cloudRender.Walls, so it must run after the wall builder.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Timers;
using LitJson;

public partial class CHouse3D : MonoBehaviour
{
    #region 匹配云渲染数据
    /// <summary>
    /// Runs one full export. It resets addedLightGUID, fills the shared result room by room,
    /// derives the floor bounding box, adds sun data in a second pass, then sends the JSON and
    /// resets the lights, the panorama camera and the render status. Steps inside try/catch only
    /// log when they fail, and the export goes on. An exception from any other builder leaves the
    /// method before the JSON is sent and before closeSetLight runs.
    /// </summary>
    public void CreateCloudRenderResult()
    {
        // Reuses the existing list when there is one, so any holder of that reference sees it
        // emptied. A new list is made only when the field is null.
        if (addedLightGUID != null)
        {
            addedLightGUID.Clear();
        }
        else {
            addedLightGUID = new List<string>();
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult begin ");
		CloudRenderResult cloudRender = new CloudRenderResult();
		string returnStr = null;
        // This room only supplies RoomHeight. The per-room data comes from the loop below.
        RoomDto roomData = ShareMethods.GetRoomDtoDataByGUID (ShareMethods.currentClickRoomGUID);

		// Camera data is set once from _3DCamera, before any room is processed.
		SetCloudRenderResultCameraData (cloudRender, _3DCamera);

		cloudRender.GUID = ShareMethods.currentProgramData.gUID;
        cloudRender.ID = ShareMethods.currentProgramData.id;
		cloudRender.RoomHeight = ShareMethods.returnRoomHeight (roomData);
		// These lists are created once, outside the room loop, so every selected room appends to
		// the same Points, Walls, Products and CustomizedLights.
		cloudRender.Points = new List<CloudRenderPointDto> ();
		cloudRender.Walls = new List<CloudRenderWallDto> ();
		cloudRender.Products = new List<CloudRenderProductDto> ();
		cloudRender.CustomizedLights = new List<CloudRenderLightDto> ();

		// The sun starts closed. Only the later SetCloudRenderResultSun pass can change it.
		cloudRender.Sun = new CloudRenderSunDto ();
		cloudRender.Sun.IsOpen = false;

        // Room filter: null rooms are skipped, and a deleted room is kept only when its GUID
        // occurs in currentClickRoomGUID. When currentClickRoomGUID is non-empty, only rooms whose
        // GUID occurs in it pass. The test is a substring match on one string, so that string can
        // name several rooms. With an empty selection, every non-deleted room is processed.
        foreach (RoomDto subRoom in ShareMethods.currentProgramData.RoomList)
        {
            if (subRoom == null)
            {
                continue;
            }
            //云渲染的时候删除状态为1但是依然需要渲染
            if (subRoom.DeleteStatus == (int)EBoolean.True && !ShareMethods.currentClickRoomGUID.Contains(subRoom.gUID))
            {
                continue;
            }

            if(ShareMethods.currentClickRoomGUID != string.Empty)
            {
                if (!ShareMethods.currentClickRoomGUID.Contains(subRoom.gUID))
                    continue;
            }
            try
            {
                // A failure while setting up this room's lights is logged, and the room is still
                // exported.
                SetLightGObj(subRoom, true);
			}catch(Exception ex)
			{ ShareMethods.shareMethods.AddLogStrMessage("SetLightGObj error = " + ex.Message);}
            // RoomGUID and isHomeMode are single fields, so with several rooms the values of the
            // last processed room are the ones sent.
            cloudRender.RoomGUID = subRoom.gUID;
			cloudRender.isHomeMode = 0;

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultPointData ");
            // Accurate-version programs take their floor points from the accurate builder. Every
            // other version uses the normal one.
            if (ShareMethods.currentProgramData.ProviderVersion == (int)ProviderVersion.Accurate)
            {
                SetCloudRenderResultPointData_Accurate(cloudRender, subRoom);
            }
            else
            {
                SetCloudRenderResultPointData(cloudRender, subRoom);
            }
            
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultProductData ");
			try
            {
                // Product failures are logged, and the remaining steps for this room still run.
                SetCloudRenderResultProductData(cloudRender, subRoom);
			}catch(Exception ex)
			{ ShareMethods.shareMethods.AddLogStrMessage("SetCloudRenderResultProductData error = " + ex.Message);}
            SetCloudRenderResultSubTex(cloudRender, subRoom);


            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultFloorMarkAndWallMarkData ");
            SetCloudRenderResultFloorMarkAndWallMarkData(cloudRender, subRoom);
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultWallData ");
            // Walls must be in cloudRender.Walls before SetCloudRenderResultTiJiaoXianAndDingXian
            // below, which traces its outline from that list.
            SetCloudRenderResultWallData(cloudRender, subRoom);
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultCeilAndFloorData ");
            SetCloudRenderResultCeilAndFloorData(cloudRender, subRoom);
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultBoDaXianData ");
            SetCloudRenderResultBoDaXianData(cloudRender, subRoom);
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultLightAndSun ");
			try
            {
                // Light failures are logged without stopping the room.
                SetCloudRenderResultLight(cloudRender, subRoom);
			}catch(Exception ex)
			{ ShareMethods.shareMethods.AddLogStrMessage("SetCloudRenderResultLight error = " + ex.Message);}

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultTiJiaoXianAndDingXian ");
            SetCloudRenderResultTiJiaoXianAndDingXian(cloudRender, subRoom);
			try
            {
                // Neighbour rooms seen through holed walls. Any exception from that whole step is
                // logged here, and the export continues.
                SetHoleRelationRoom(cloudRender, subRoom);
			}catch(Exception ex)
			{ ShareMethods.shareMethods.AddLogStrMessage("SetHoleRelationRoom error = " + ex.Message);}
            // wallBorders is replaced for every room, so only the triangles of the last processed
            // room remain in the result.
            cloudRender.wallBorders = new List<CloudRenderWallBorderDto>();
            foreach (string strWallGUID in subRoom.WallGUIDList)
            {
                RoomWallDto wallData = ShareMethods.GetWallDataByGUID(strWallGUID);
                GameObject _wallObj = ShareMethods.getWallObjectByGUID(strWallGUID);
                // Walls with no data or no scene object are skipped.
                if (wallData == null || _wallObj == null)
                {
                    continue;
                }
                GameObject wallA = ShareMethods.GetSubGameObjectBySubName(_wallObj, "wallmesh_a");
                GameObject wallB = ShareMethods.GetSubGameObjectBySubName(_wallObj, "wallmesh_b");
                RoomDto mshARoom = ShareMethods.GetWallMeshInRoom(wallData,wallA);
                RoomDto mshBRoom = ShareMethods.GetWallMeshInRoom(wallData,wallB);
                // The room returned for each face mesh decides what happens. Only walls whose A
                // and B meshes both resolve to this room add border triangles; a wall facing
                // another room on either side is skipped.
                if (mshARoom != null && mshARoom.gUID == subRoom.gUID && mshBRoom != null && mshBRoom.gUID == subRoom.gUID)
                {
                    GameObject consolidationMesh = ShareMethods.GetSubGameObjectBySubName(_wallObj, "ConsolidationMesh");
                    MeshFilter mf = consolidationMesh.GetComponent<MeshFilter>();
                    // Each group of three triangle indices becomes one DTO; for example, a
                    // ConsolidationMesh with 12 indices yields 4 border items. X and Z stay in
                    // mesh-local space, while Y is multiplied by the wall's local Y scale, so a
                    // vertex at y = 1 on a wall scaled to 2.8 is sent with Y = 2.8.
                    for (int i = 0; i < mf.mesh.triangles.Length; i += 3)
                    {
                        CloudRenderWallBorderDto item = new CloudRenderWallBorderDto();
                        item.wallGUID = strWallGUID;
                        item.isCreated = (int)EBoolean.False;
                        item.points = new List<CloudRenderPointDto>();

                        int n1 = mf.mesh.triangles[i];
                        int n2 = mf.mesh.triangles[i + 1];
                        int n3 = mf.mesh.triangles[i + 2];

                        CloudRenderPointDto p1 = new CloudRenderPointDto();
                        p1.X = mf.mesh.vertices[n1].x;
                        p1.Y = mf.mesh.vertices[n1].y * _wallObj.transform.localScale.y;
                        p1.Z = mf.mesh.vertices[n1].z;
                        item.points.Add(p1);

                        CloudRenderPointDto p2 = new CloudRenderPointDto();
                        p2.X = mf.mesh.vertices[n2].x;
                        p2.Y = mf.mesh.vertices[n2].y * _wallObj.transform.localScale.y;
                        p2.Z = mf.mesh.vertices[n2].z;
                        item.points.Add(p2);

                        CloudRenderPointDto p3 = new CloudRenderPointDto();
                        p3.X = mf.mesh.vertices[n3].x;
                        p3.Y = mf.mesh.vertices[n3].y * _wallObj.transform.localScale.y;
                        p3.Z = mf.mesh.vertices[n3].z;
                        item.points.Add(p3);

                        cloudRender.wallBorders.Add(item);
                    }
                }
            }
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult RoomCenter ");
        // Bounding box over all accumulated points, reading X and Y of each point as the two plan
        // axes. For points spanning X 0..400 and Y 0..300, this gives FloorLength 400, FloorHeight
        // 300, a center of (200, 150), and a Radius of half the diagonal, 500 / 2 = 250. With no
        // points, these fields are left unset.
        if (cloudRender.Points != null && cloudRender.Points.Count > 0)
        {
            float minX = (float)cloudRender.Points[0].X;
            float minZ = (float)cloudRender.Points[0].Y;
            float maxX = (float)cloudRender.Points[0].X;
            float maxZ = (float)cloudRender.Points[0].Y;
            foreach (CloudRenderPointDto p in cloudRender.Points)
            {
                if (minX > (float)p.X)
                {
                    minX = (float)p.X;
                }
                if (minZ > (float)p.Y)
                {
                    minZ = (float)p.Y;
                }
                if (maxX < (float)p.X)
                {
                    maxX = (float)p.X;
                }
                if (maxZ < (float)p.Y)
                {
                    maxZ = (float)p.Y;
                }
            }
            cloudRender.FloorLength = maxX - minX;
            cloudRender.FloorHeight = maxZ - minZ;
            cloudRender.CenterX = minX + (maxX - minX) / 2f;
            cloudRender.CenterY = minZ + (maxZ - minZ) / 2f;
            cloudRender.Radius = Vector2.Distance(new Vector2(minX, minZ),
                new Vector2(maxX, maxZ)) / 2f;
        }

        // A second pass with the same room filter. It runs after the bounding box fields are
        // filled, and the sun builder is its only step.
        foreach (RoomDto subRoom in ShareMethods.currentProgramData.RoomList)
        {
            if (subRoom == null)
            {
                continue;
            }
            //云渲染的时候删除状态为1但是依然需要渲染
            if (subRoom.DeleteStatus == (int)EBoolean.True && !ShareMethods.currentClickRoomGUID.Contains(subRoom.gUID))
            {
                continue;
            }

            if (ShareMethods.currentClickRoomGUID != string.Empty)
            {
                if (!ShareMethods.currentClickRoomGUID.Contains(subRoom.gUID))
                    continue;
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultSun ");
            SetCloudRenderResultSun(cloudRender, subRoom);
        }

        // SendMessage is set to "Success" whenever execution reaches this point.
        cloudRender.SendMessage = "Success";
        cloudRender.texturechangecolors = ShareMethods.shareMethods.GetCurTextureChangeColorsData();
        // ExportImageType is set only while StartRenderPanel is open.
        if (UIBaseManger.GetWindow<StartRenderPanel>() != null) 
        {
            cloudRender.ExportImageType = UIBaseManger.GetWindow<StartRenderPanel>().imageType;
        }
        returnStr = LitJson.JsonMapper.ToJson(cloudRender);
        // The JSON string is the only output; nothing is returned to the caller.
        CSencesController.Instance.fnCreateCloudRenderResultEndSendMessage(returnStr);

        closeSetLight();

        // The panorama flag is consumed here: the camera object is hidden and the flag cleared, so
        // the next export starts without it.
        if (isSetQuanJingCamera)
        {
            isSetQuanJingCamera = false;
            GlobalObject.quanJingXiangJi.SetActive(false);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult end ");

        // Marks the cloud render status as "0" once the request has been handed off.
        SetCurCloudRenderStatus("0");
	}

	/// <summary>
	/// 同户型相连的孔洞进行匹配
	/// </summary>
	private void SetHoleRelationRoom(CloudRenderResult cloudRender, RoomDto _room)
	{
		// For each wall of _room, finds the room on its other side. If the wall has a hole that is
		// not deleted, it builds a separate CloudRenderResult for that room and adds it to
		// holeRelationRoom. The list is replaced on every call, so in CreateCloudRenderResult it
		// ends up holding the neighbours of the last processed room. A neighbour sharing two holed
		// walls is built and added twice.
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetHoleRelationRoom start");
		cloudRender.holeRelationRoom = new List<CloudRenderResult> ();
		foreach(string s in _room.WallGUIDList)
		{
			RoomWallDto wallData = ShareMethods.GetWallDataByGUID(s);
			GameObject _wall = ShareMethods.getWallObjectByGUID(s);
			if(wallData == null || _wall == null)
			{
				continue;
			}
			bool isSearch = false;
			RoomDto relationRoom = null;
            // Normal programs find the neighbour by wall GUID: the first other non-deleted room
            // whose WallGUIDList also holds this wall. Every other version asks the accurate
            // drawing engine instead.
            if (ShareMethods.currentProgramData.ProviderVersion == (int)ProviderVersion.Normal)
            {
                // 遍历所有的房间
                foreach (RoomDto subRoom in ShareMethods.currentProgramData.RoomList)
                {
                    if (subRoom == null || subRoom.DeleteStatus == (int)EBoolean.True || subRoom.gUID == _room.gUID)
                    {
                        continue;
                    }
                    if (subRoom.WallGUIDList.Contains(s))
                    {
                        isSearch = true;
                        relationRoom = subRoom;
                        break;
                    }
                }
            }
            else {
                // Only double-face attachments of type 墙面双面孔 are used, and only when both wall
                // GUIDs and both wall objects are set. Whichever side this wall is on, the room of
                // the opposite side becomes the neighbour, and the first match ends the search.
                GaiaDrawingEnginee.GaiaWall wall = AccurateDrawShareMathods.current.GetGaiaWallByWallGUID(wallData.gUID);
                if (wall != null && wall.GetDoubleFaceAttachments().Count > 0)
                {
                    List<GaiaDrawingEnginee.Attachment.DoubleFaceAttachment> doubleFaceAttachments = wall.GetDoubleFaceAttachments();
                    foreach (GaiaDrawingEnginee.Attachment.DoubleFaceAttachment doubleFaceAttachment in doubleFaceAttachments)
                    {
                        if (doubleFaceAttachment != null && doubleFaceAttachment.Type == GaiaDrawingEnginee.Attachment.AttachmentType.墙面双面孔) 
                        {
                            if (!string.IsNullOrEmpty(doubleFaceAttachment.AttachedWallFaceGUID) && !string.IsNullOrEmpty(doubleFaceAttachment.AttachedWallBackGUID) &&
                            doubleFaceAttachment.faceWall != null && doubleFaceAttachment.backWall != null) 
                            {
                                if (doubleFaceAttachment.AttachedWallFaceGUID == wall.GUID)
                                {
                                    isSearch = true;
                                    relationRoom = ShareMethods.GetRoomDtoDataByGUID(doubleFaceAttachment.backWall.Room.GUID);
                                    break;
                                }
                                else if (doubleFaceAttachment.AttachedWallBackGUID == wall.GUID)
                                {
                                    isSearch = true;
                                    relationRoom = ShareMethods.GetRoomDtoDataByGUID(doubleFaceAttachment.faceWall.Room.GUID);
                                    break;
                                }                                
                            }
                        }
                    }
                }
            }
			if(isSearch)
			{
				// The neighbour is exported only when this wall holds at least one non-deleted
				// hole. A shared wall with no openings adds nothing.
				bool isHaveHole = false;
				foreach(RoomWallHoleDto hole in wallData.WallHoleList)
				{
					if(hole == null || hole.DeleteStatus == (int)EBoolean.True)
					{
                        continue;
                    }
					isHaveHole = true;
					break;
				}
				if(isHaveHole)
				{
					// The neighbour gets its own result with ID 0 and fresh lists, so its points
					// and walls never mix with the main room's.
					CloudRenderResult cloud = new CloudRenderResult ();
					cloud.isHomeMode = 0;
					cloud.GUID = relationRoom.gUID;
					cloud.ID = 0;
					cloud.RoomHeight = ShareMethods.returnRoomHeight (relationRoom);
					cloud.Points = new List<CloudRenderPointDto> ();
					cloud.Walls = new List<CloudRenderWallDto> ();
					cloud.Products = new List<CloudRenderProductDto> ();
					cloud.CustomizedLights = new List<CloudRenderLightDto> ();

					cloud.Sun = new CloudRenderSunDto ();
					cloud.Sun.IsOpen = false;

					ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultPointData ");   
                    if(ShareMethods.currentProgramData.ProviderVersion == (int)ProviderVersion.Accurate)
                    {
                        SetCloudRenderResultPointData_Accurate(cloud, relationRoom);
                    }
                    else
                    {
                        SetCloudRenderResultPointData(cloud, relationRoom);
                    }

					ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultProductData ");
					// Unlike the main loop, these builders have no try/catch of their own. An
					// exception ends this method, is logged by the caller's handler, and drops any
					// neighbours not yet processed. Wall borders and sub-textures are not built
					// for neighbours.
					SetCloudRenderResultProductData(cloud, relationRoom);

					ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultFloorMarkAndWallMarkData ");
					SetCloudRenderResultFloorMarkAndWallMarkData(cloud, relationRoom);
					ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultWallData ");
					SetCloudRenderResultWallData(cloud, relationRoom);
					ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultCeilAndFloorData ");
					SetCloudRenderResultCeilAndFloorData(cloud, relationRoom);
					ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultBoDaXianData ");
					SetCloudRenderResultBoDaXianData(cloud, relationRoom);
					ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultLightAndSun ");
					SetCloudRenderResultLight(cloud, relationRoom);

					ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultTiJiaoXianAndDingXian ");
					SetCloudRenderResultTiJiaoXianAndDingXian(cloud, relationRoom);
					// A neighbour with no points or no walls is discarded.
					if(cloud.Points.Count > 0 && cloud.Walls.Count > 0)
					{
						cloudRender.holeRelationRoom.Add(cloud);
					}
				}
			}
		}
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetHoleRelationRoom end");
	}

	// 获取每个案例用到的贴脚线和定角线
	private void SetCloudRenderResultTiJiaoXianAndDingXianByRoomProduct(CloudRenderResult cloudRender,
		RoomProductDto roomPro, GameObject subObj)
	{
        // Works from child meshes named Furniture01 to Furniture04. A product with fewer than four
        // children is skipped without any output.
        if (subObj.transform.childCount < 4) 
        {
            return;
        }

		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultTiJiaoXianAndDingXianByRoomProduct start");
		// The column list is created lazily and kept across calls, so several columns append to
		// the same list on one result.
		if(cloudRender.zhuZiTiJiaoXianAndDingXians == null)
		{
			cloudRender.zhuZiTiJiaoXianAndDingXians = new List<CloudRenderTiJiaoXianAndDingXianDto>();
		}
        bool isHaveObj = false;
        CloudRenderTiJiaoXianAndDingXianDto item =
			new CloudRenderTiJiaoXianAndDingXianDto ();

        int tijiaoxianTongTexID = 0;
        List<Vector3> tijiaoxianWorldPointList = new List<Vector3>();
        List<Vector3> dingxianWorldPointList = new List<Vector3>();
        // Vertex 0 of each mesh gives a base point and vertex 1 a top point, both in world space.
        // The third mesh is inserted at index 1, so the meshes end up ordered 1, 3, 2, 4: after i
        // = 0 and 1 the list is [m1, m2], i = 2 makes it [m1, m3, m2], and i = 3 gives [m1, m3,
        // m2, m4].
        for (int i = 0; i < 4; ++i) 
        {
            GameObject furMesh = ShareMethods.GetSubGameObjectBySubName(subObj, "Furniture0" + (i + 1));
            // The mesh is unparented while its points are read, then put back under subObj.
            // Unity's parent setter keeps the world pose both times, so the object stays where it
            // was.
            furMesh.transform.parent = null;
            MeshFilter curMeshf = furMesh.GetComponent<MeshFilter>();
            Mesh curMesh = curMeshf.mesh;

            Vector3 worldPoint1 = furMesh.transform.TransformPoint(curMesh.vertices[0]);
            Vector3 worldPoint2 = furMesh.transform.TransformPoint(curMesh.vertices[1]);
            if (i == 2)
            {
                tijiaoxianWorldPointList.Insert(1,worldPoint1);
                dingxianWorldPointList.Insert(1,worldPoint2);
            }
            else
            {
                tijiaoxianWorldPointList.Add(worldPoint1);
                dingxianWorldPointList.Add(worldPoint2);
            }
            furMesh.transform.parent = subObj.transform;
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultTiJiaoXianAndDingXianByRoomProduct 1");
		// A skirting line is added only when zhuZiTiJiaoXianID parses to a positive integer. The
		// texture lookup still receives the original string.
		if(int.TryParse (roomPro.zhuZiTiJiaoXianID, out tijiaoxianTongTexID) &&
			tijiaoxianTongTexID > 0)
		{
			isHaveObj = true;
			item.TiJiaoXianTextureID = CSencesController.Instance.
				fnGetTextureIDByProductID (roomPro.zhuZiTiJiaoXianID);
            // Height is divided by exceptNum. Each point's Y is that value divided again by 10, so
            // the base line sits at one tenth of TiJiaoXianHeight and ignores the world y of the
            // mesh.
            item.TiJiaoXianHeight = roomPro.zhuZiTiJiaoXianHeight / ShareMethods.exceptNum;

			item.TiJiaoXianPoints = new List<CloudRenderPointDto> ();
            foreach (var v in tijiaoxianWorldPointList) {
                CloudRenderPointDto p = new CloudRenderPointDto();
                p.X = v.x;
                p.Y = roomPro.zhuZiTiJiaoXianHeight / ShareMethods.exceptNum / 10f;
                p.Z = v.z;
                item.TiJiaoXianPoints.Add(p);
            }
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultTiJiaoXianAndDingXianByRoomProduct 2");
		int dingxianTongTexID = 0;
		// Crown lines follow the same ID rule. Here Y is the top vertex's world height lowered by
		// one tenth of DingXianHeight; for example, a top at 28 with a DingXianHeight of 5 gives
		// 27.5.
		if(int.TryParse (roomPro.zhuZiDingXianID, out dingxianTongTexID) &&
			dingxianTongTexID > 0)
		{
			isHaveObj = true;
			item.DingXianTextureID = CSencesController.Instance.
				fnGetTextureIDByProductID (roomPro.zhuZiDingXianID);
            item.DingXianHeight = roomPro.zhuZiDingXianHeight / ShareMethods.exceptNum;

			item.DingXianPoints = new List<CloudRenderPointDto> ();
            foreach (var v in dingxianWorldPointList) {
                CloudRenderPointDto p = new CloudRenderPointDto();
                p.X = v.x;
                p.Y = v.y - roomPro.zhuZiDingXianHeight / ShareMethods.exceptNum / 10f;
				p.Z = v.z;
				item.DingXianPoints.Add(p);
			}
		}
		// When neither ID is valid, no item is added, although the four meshes were still read.
		if (isHaveObj) 
        {
			cloudRender.zhuZiTiJiaoXianAndDingXians.Add(item);
		}

		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultTiJiaoXianAndDingXianByRoomProduct end");
	}

	// 获取贴脚线和定角线
	private void SetCloudRenderResultTiJiaoXianAndDingXian(
		CloudRenderResult cloudRender, RoomDto _room)
	{
        // Picks skirting and crown line textures and heights from the room's walls. It then traces
        // one closed outline of the room from cloudRender.Walls and assigns that outline to
        // TiJiaoXianPoints and DingXianPoints for whichever lines were found.
        if (_room == null) {
            return;
        }
        bool rsTiJiaoXian = false;
        bool rsDingXian = false;

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultTiJiaoXianAndDingXian start");
		// Each wall's face is chosen by which side lies in this room. Side A (also when both sides
		// do) gives status 1, side B alone gives 2, and neither gives 0, in which case the wall is
		// ignored. Later walls overwrite earlier textures and heights, and the loop stops once
		// both a skirting and a crown line have been seen. An ID that is empty or "0" means there
		// is no line on that face. Heights here are taken as stored, without the exceptNum
		// division used for columns.
		foreach (string strWallGUID in _room.WallGUIDList) 
        {
			RoomWallDto wallData = ShareMethods.GetWallDataByGUID (strWallGUID);
			if (wallData == null) {
				continue;
			}
			int inRoomIDStatus = 0;

			if (_room != null) 
            {
				RoomDto roomDtoA; 
                RoomDto roomDtoB;
				ShareMethods.Get2DWallMeshInRoom (wallData, out roomDtoA, out roomDtoB);
				if (roomDtoA != null && roomDtoA.gUID == _room.gUID && roomDtoB != null && roomDtoB.gUID == _room.gUID) 
                {
					inRoomIDStatus = 1;
				} 
                else if (roomDtoA != null && roomDtoA.gUID == _room.gUID) 
                {
					inRoomIDStatus = 1;
				}
                else if (roomDtoB != null && roomDtoB.gUID == _room.gUID) 
                {
					inRoomIDStatus = 2;
				}
				if (inRoomIDStatus == 1) 
                {
					if(!string.IsNullOrEmpty(wallData.WallMeshATiJiaoXianID) &&
						wallData.WallMeshATiJiaoXianID != "0")
					{
						rsTiJiaoXian = true;
						cloudRender.TiJiaoXianTextureID = CSencesController.Instance.
							fnGetTextureIDByProductID (wallData.WallMeshATiJiaoXianID);
						cloudRender.TiJiaoXianHeight = wallData.WallMeshATiJiaoXianHeight;
					}
					if(!string.IsNullOrEmpty(wallData.WallMeshADingXianID) &&
						wallData.WallMeshADingXianID != "0")
					{
						rsDingXian = true;
						cloudRender.DingXianTextureID = CSencesController.Instance.
							fnGetTextureIDByProductID (wallData.WallMeshADingXianID);
						cloudRender.DingXianHeight = wallData.WallMeshADingXianHeight;
					}
				} 
                else if (inRoomIDStatus == 2) 
                {
					if(!string.IsNullOrEmpty(wallData.WallMeshBTiJiaoXianID) &&
						wallData.WallMeshBTiJiaoXianID != "0")
					{
						rsTiJiaoXian = true;
						cloudRender.TiJiaoXianTextureID = CSencesController.Instance.
							fnGetTextureIDByProductID (wallData.WallMeshBTiJiaoXianID);
						cloudRender.TiJiaoXianHeight = wallData.WallMeshBTiJiaoXianHeight;
					}
					if(!string.IsNullOrEmpty(wallData.WallMeshBDingXianID) &&
						wallData.WallMeshBDingXianID != "0")
					{
						rsDingXian = true;
						cloudRender.DingXianTextureID = CSencesController.Instance.
							fnGetTextureIDByProductID (wallData.WallMeshBDingXianID);
						cloudRender.DingXianHeight = wallData.WallMeshBDingXianHeight;
					}
				}
			}
			if (rsDingXian && rsTiJiaoXian) 
            {
                break;
            }
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultTiJiaoXianAndDingXian 2");
        // Winding is judged from the begin points of this room's straight walls only.
        // cloudRender.Walls also holds entries whose GUID is not in this room's list, which is why
        // every loop below filters on _room.WallGUIDList.
        List<Vector2> wallBeginPointList = new List<Vector2>();
        foreach (CloudRenderWallDto item in cloudRender.Walls)
        {
            if (item.isArcWall)
                continue;
            if (!_room.WallGUIDList.Contains(item.wallGUID))
                continue;
            wallBeginPointList.Add(new Vector2((float)item.BeginX,(float)item.BeginY));
        }
        bool isClockWise = DrawRoomScript.drawRoomScript.shareMathD.JudgeClockwise(wallBeginPointList);

        List<CloudRenderPointDto> pointList = new List<CloudRenderPointDto>();
        // Clockwise rooms are walked forward through Walls and the others backward, so the outline
        // is walked in one turning direction either way.
        if (isClockWise)
        {
            for (int i = 0; i < cloudRender.Walls.Count; i++)
            {
                CloudRenderWallDto item = cloudRender.Walls[i];
                if (!_room.WallGUIDList.Contains(item.wallGUID))
                {
                    continue;
                }
                // Arc walls contribute their sampled points except the last one. Straight walls
                // contribute their begin point only when WallLength is at least 0.05.
                if (item.isArcWall)
                {
                    for (int j = 0; j < item.arcPointList.Count - 1; j++)
                    {
                        CloudRenderPointDto p = item.arcPointList[j];
                        CloudRenderPointDto p1 = new CloudRenderPointDto();
                        p1.X = p.X;
                        p1.Y = 0;
                        p1.Z = p.Z;
                        pointList.Add(p1);
                    }
                }
                else
                {
                    CloudRenderPointDto p1 = new CloudRenderPointDto();
                    p1.X = item.BeginX;
                    p1.Y = 0;
                    p1.Z = item.BeginY;
                    if (item.WallLength >= 0.05f)
                    {
                        pointList.Add(p1);
                    }
                }

                // The following entry wraps from the last entry back to the first. When it carries
                // the same wallGUID as this entry, this entry's end point is added too, subject to
                // the same 0.05 length rule.
                CloudRenderWallDto nextWall = null;
                if (item == cloudRender.Walls[cloudRender.Walls.Count - 1])
                {
                    nextWall = cloudRender.Walls[0];
                }
                else
                {
                    nextWall = cloudRender.Walls[i + 1];
                }

                if (nextWall != null && nextWall.wallGUID == item.wallGUID)
                {
                    CloudRenderPointDto p2 = new CloudRenderPointDto();
                    p2.X = item.EndX;
                    p2.Y = 0;
                    p2.Z = item.EndY;
                    if (item.WallLength >= 0.05f)
                    {
                        pointList.Add(p2);
                    }
                }
                else
                {
                    // Otherwise, it looks for an entry that is outside this room, has a GUID, and
                    // begins exactly where this wall ends (float equality, no tolerance), then
                    // appends that entry's begin and end points. That entry's neighbours in the
                    // list are checked next: if the previous entry shares its GUID, that entry's
                    // begin is added; otherwise, if the next one does, its begin is added. Only
                    // the first match is used.
                    for (int j = 0; j < cloudRender.Walls.Count; j++)
                    {
                        CloudRenderWallDto next2Wall = cloudRender.Walls[j];
                        if (!string.IsNullOrEmpty(next2Wall.wallGUID) && !_room.WallGUIDList.Contains(next2Wall.wallGUID)
                            && item.EndX == next2Wall.BeginX && item.EndY == next2Wall.BeginY)
                        {
                            CloudRenderPointDto arcFirstPoint = new CloudRenderPointDto();
                            arcFirstPoint.X = next2Wall.BeginX;
                            arcFirstPoint.Y = 0;
                            arcFirstPoint.Z = next2Wall.BeginY;

                            CloudRenderPointDto arcSecondPoint = new CloudRenderPointDto();
                            arcSecondPoint.X = next2Wall.EndX;
                            arcSecondPoint.Y = 0;
                            arcSecondPoint.Z = next2Wall.EndY;

                            if (next2Wall.WallLength >= 0.05f)
                            {
                                pointList.Add(arcFirstPoint);
                                pointList.Add(arcSecondPoint);
                            }

                            CloudRenderWallDto next3Wall = null;
                            nextWall = null;
                            if (next2Wall == cloudRender.Walls[0])
                            {
                                nextWall = cloudRender.Walls[cloudRender.Walls.Count - 1];
                            }
                            else
                            {
                                nextWall = cloudRender.Walls[j - 1];
                            }

                            if (next2Wall == cloudRender.Walls[cloudRender.Walls.Count - 1])
                            {
                                next3Wall = cloudRender.Walls[0];
                            }
                            else
                            {
                                next3Wall = cloudRender.Walls[j + 1];
                            }

                            if (next2Wall.wallGUID == nextWall.wallGUID)
                            {
                                CloudRenderPointDto useLessPoint = new CloudRenderPointDto();
                                useLessPoint.X = nextWall.BeginX;
                                useLessPoint.Y = 0;
                                useLessPoint.Z = nextWall.BeginY;
                                if (next2Wall.WallLength >= 0.05f)
                                {
                                    pointList.Add(useLessPoint);
                                }
                            }
                            else if (next2Wall.wallGUID == next3Wall.wallGUID)
                            {
                                CloudRenderPointDto useLessPoint = new CloudRenderPointDto();
                                useLessPoint.X = next3Wall.BeginX;
                                useLessPoint.Y = 0;
                                useLessPoint.Z = next3Wall.BeginY;
                                if (next2Wall.WallLength >= 0.05f)
                                {
                                    pointList.Add(useLessPoint);
                                }
                            }
                            break;
                        }
                    }
                }


                // After the final list entry, the first outline point is repeated to close the
                // loop; a three-point outline becomes four points.
                if (item == cloudRender.Walls[cloudRender.Walls.Count - 1])
                {
                    CloudRenderPointDto point = pointList[0];
                    CloudRenderPointDto endPoint = new CloudRenderPointDto();
                    endPoint.X = point.X;
                    endPoint.Y = 0;
                    endPoint.Z = point.Z;
                    pointList.Add(endPoint);
                }

            }
        }
        else
        {
            // Mirror of the forward walk. Arc points are taken from the last down to index 1, the
            // following entry is the previous one (wrapping from the first to the last), and the
            // closing point is appended after entry 0.
            for (int i = cloudRender.Walls.Count - 1; i >= 0; i--)
            {
                CloudRenderWallDto item = cloudRender.Walls[i];
                if (!_room.WallGUIDList.Contains(item.wallGUID))
                {
                    continue;
                }
                if (item.isArcWall)
                {
                    for (int j = item.arcPointList.Count - 1; j >= 1; j--)
                    {
                        CloudRenderPointDto p = item.arcPointList[j];
                        CloudRenderPointDto p1 = new CloudRenderPointDto();
                        p1.X = p.X;
                        p1.Y = 0;
                        p1.Z = p.Z;
                        pointList.Add(p1);
                    }
                }
                else
                {
                    CloudRenderPointDto p1 = new CloudRenderPointDto();
                    p1.X = item.BeginX;
                    p1.Y = 0;
                    p1.Z = item.BeginY;
                    if (item.WallLength >= 0.05f)
                    {
                        pointList.Add(p1);
                    }
                }

                CloudRenderWallDto nextWall = null;
                if (item == cloudRender.Walls[0])
                {
                    nextWall = cloudRender.Walls[cloudRender.Walls.Count - 1];
                }
                else
                {
                    nextWall = cloudRender.Walls[i - 1];
                }

                if (nextWall != null && nextWall.wallGUID == item.wallGUID)
                {
                    CloudRenderPointDto p2 = new CloudRenderPointDto();
                    p2.X = item.EndX;
                    p2.Y = 0;
                    p2.Z = item.EndY;
                    if (item.WallLength >= 0.05f)
                    {
                        pointList.Add(p2);
                    }
                }
                else
                {
                    for (int j = cloudRender.Walls.Count - 1; j >= 0; j--)
                    {
                        CloudRenderWallDto next2Wall = cloudRender.Walls[j];
                        if (!string.IsNullOrEmpty(next2Wall.wallGUID) && !_room.WallGUIDList.Contains(next2Wall.wallGUID)
                            && item.EndX == next2Wall.BeginX && item.EndY == next2Wall.BeginY)
                        {
                            CloudRenderPointDto arcFirstPoint = new CloudRenderPointDto();
                            arcFirstPoint.X = next2Wall.BeginX;
                            arcFirstPoint.Y = 0;
                            arcFirstPoint.Z = next2Wall.BeginY;

                            CloudRenderPointDto arcSecondPoint = new CloudRenderPointDto();
                            arcSecondPoint.X = next2Wall.EndX;
                            arcSecondPoint.Y = 0;
                            arcSecondPoint.Z = next2Wall.EndY;

                            if (next2Wall.WallLength >= 0.05f)
                            {
                                pointList.Add(arcFirstPoint);
                                pointList.Add(arcSecondPoint);
                            }

                            CloudRenderWallDto next3Wall = null;
                            nextWall = null;
                            // The neighbour check on the matched entry uses the same j - 1 and j +
                            // 1 positions as in the forward walk.
                            if (next2Wall == cloudRender.Walls[0])
                            {
                                nextWall = cloudRender.Walls[cloudRender.Walls.Count - 1];
                            }
                            else
                            {
                                nextWall = cloudRender.Walls[j - 1];
                            }

                            if (next2Wall == cloudRender.Walls[cloudRender.Walls.Count - 1])
                            {
                                next3Wall = cloudRender.Walls[0];
                            }
                            else
                            {
                                next3Wall = cloudRender.Walls[j + 1];
                            }

                            if (next2Wall.wallGUID == nextWall.wallGUID)
                            {
                                CloudRenderPointDto useLessPoint = new CloudRenderPointDto();
                                useLessPoint.X = nextWall.BeginX;
                                useLessPoint.Y = 0;
                                useLessPoint.Z = nextWall.BeginY;
                                if (next2Wall.WallLength >= 0.05f)
                                {
                                    pointList.Add(useLessPoint);
                                }
                            }
                            else if (next2Wall.wallGUID == next3Wall.wallGUID)
                            {
                                CloudRenderPointDto useLessPoint = new CloudRenderPointDto();
                                useLessPoint.X = next3Wall.BeginX;
                                useLessPoint.Y = 0;
                                useLessPoint.Z = next3Wall.BeginY;
                                if (next2Wall.WallLength >= 0.05f)
                                {
                                    pointList.Add(useLessPoint);
                                }
                            }
                            break;
                        }
                    }
                }


                if (item == cloudRender.Walls[0])
                {
                    CloudRenderPointDto point = pointList[0];
                    CloudRenderPointDto endPoint = new CloudRenderPointDto();
                    endPoint.X = point.X;
                    endPoint.Y = 0;
                    endPoint.Z = point.Z;
                    pointList.Add(endPoint);
                }
            }
        }

        // A non-zero homeModeWallStatus suppresses the crown line even when a crown texture was
        // found.
        if (homeModeWallStatus != 0)
        {
            rsDingXian = false;
        }
		// Both fields receive the same list instance, so a later change to one appears in the
		// other.
		if (rsDingXian) 
        {
			cloudRender.DingXianPoints = pointList;
		}

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultTiJiaoXianAndDingXian 3");
		if (rsTiJiaoXian) 
        {
			cloudRender.TiJiaoXianPoints = pointList;
		}
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultTiJiaoXianAndDingXian end");
	}
    #endregion
}
