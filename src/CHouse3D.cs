/*
 * Handles a panorama view, the 3D camera's perspective and two scene exports, all driven by
 * underscore-separated string commands or direct calls. checkCloudPanorama with code "1" starts a
 * texture download; checkCloudPanoramaCallBack then shows the texture on the panorama sphere,
 * switching from 2D to 3D first if needed. Code "0" reverses this and drops the cached texture.
 * The fields curPanoramaURL, curPanoramSolutionID and isCheckQuanJingIn2D carry state from the
 * open to the close, so an open must come before its matching close. CreateCADResult and
 * CreateHomeModeCloudrenderResult walk the plan data and serialize it to JSON; only the second
 * sends its JSON on, through CSencesController.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;
using LantaviaUnityShare;
using GaiaDrawingEnginee;
using GaiaDrawingEnginee.Attachment;
using System.Linq;
using System.Globalization;

public partial class CHouse3D : MonoBehaviour {

    /// <summary>
    /// Opens or closes the panorama from a command of the form "code_value" or
    /// "code_value_solutionID". The input needs at least two segments, or reading index 1 throws.
    /// Open ("1") only requests the download and leaves the display work to
    /// checkCloudPanoramaCallBack. Close ("0") undoes the display directly. Any other code changes
    /// only curPanoramSolutionID.
    /// </summary>
    public void checkCloudPanorama(string info)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("checkCloudPanorama start");
        // Example: "1_abc_42" gives code "1", value "abc" and solution "42". "1_abc" keeps the
        // default solution "0". A value that itself contains '_' yields more than three parts, so
        // the solution stays "0".
        string[] accessodrAndValue = info.Split('_');
        string accessodr = accessodrAndValue[0];
        string cValue = accessodrAndValue[1];
        string solutionID = "0";
        if (accessodrAndValue.Length == 3)
        {
            solutionID = accessodrAndValue[2];
        }
        // The solution ID is stored so that a later close call can rebuild the same cache path for
        // this panorama; the close itself keeps it.
        if (accessodr != "0")
        {
            curPanoramSolutionID = solutionID;
        }

        // curPanoramaURL is saved here because the close branch rebuilds its cache keys from it,
        // not from the value passed to the close. The 2D/3D lock is set as soon as the download is
        // requested, before the callback has shown anything.
        if (accessodr == "1")
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("checkCloudPanorama 1");
            curPanoramaURL = cValue;
            DownloadManage.downloadManage.downloadPanoramaAsset(cValue, checkCloudPanoramaCallBack, quanJingQiuObj, solutionID);
            CSencesController.Instance.IsLock2Dand3D = true;
        }
        else if (accessodr == "0")
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("checkCloudPanorama 2");

            // Clears the sphere's texture before the cache entries are removed, so the sphere no
            // longer points at the texture being dropped.
            quanJingQiuObj.GetComponent<Renderer>().material.mainTexture = null;

            // Both the built cache path and the raw URL are removed from downloadedURL, so neither
            // is still listed as downloaded after the panorama closes.
            string panoramaPath = ShareMethods.ReturnPanoramaChoosePath(curPanoramaURL, curPanoramSolutionID);
            if (ShareMethods.downloadedURL.Contains(panoramaPath)) {
                ShareMethods.downloadedURL.Remove(panoramaPath);
            }
            if (ShareMethods.downloadedURL.Contains(curPanoramaURL))
            {
                ShareMethods.downloadedURL.Remove(curPanoramaURL);
            }
            // Removing the dictionary entry is what drops the cache's reference to the texture.
            // Later opens of the same URL cannot reuse it from textureAssetDic.
            if (ShareMethods.shareMethods.textureAssetDic.ContainsKey(curPanoramaURL))
            {
                Texture2D tex = ShareMethods.shareMethods.textureAssetDic[curPanoramaURL];
                tex = null;
                ShareMethods.shareMethods.textureAssetDic.Remove(curPanoramaURL);
            }
            
            // Reverses the callback's display swap: the panorama object is hidden and the normal
            // 3D camera comes back.
            quanJingObj.SetActive(false);
           _3DCamera.SetActive(true);

           CSencesController.Instance.IsLock2Dand3D = false;

            // The callback sets this flag only when the panorama was opened from 2D. In that case
            // the close also undoes the callback's switch to 3D, in reverse: 3D scripts off, 2D
            // scripts on, and the 2D camera shown again.
            if (isCheckQuanJingIn2D == true)
            {
                ShareMethods.close3DScript();
                CHouse2D_API.open2DScript();
                // The 2D camera goes back to rendering to the screen instead of the render texture
                // that the callback assigned to it.
                GlobalObject.camera2D.targetTexture = null;
                GlobalObject.camera2D.GetComponent<Camera>().enabled = true;
                GlobalObject.cameraRoam.SetActive(false);
                ShareMethods.is3D = false;
                if (GlobalObject.mapPanelObj2D != null) {
                    GlobalObject.mapPanelObj2D.SetActive(true);
                }
                CancelDragEnabled_True();
                //clear record for 3D active operation
                CHous3D_UndoAndRedo.Instance.fnDestroyListAll();
                //disable 3d user interaction
                ShareMethods.shareMethods.set3DCameraTBOrbitEnabled(false);
                GlobalObject.camera3D.gameObject.GetComponent<TBOrbit>().isrotate = false;

                //enable environmental user interaction
                foreach (var item in GlobalObject.houseAnchor.GetComponents<DragRecognizer>())
                {
                    // The houseAnchor's drag, tap and long-press recognizers, plus its pinch
                    // recognizer below, are turned back on so the 2D plan takes gestures again.
                    item.enabled = true;
                }
                foreach (var item in GlobalObject.houseAnchor.GetComponents<TapRecognizer>())
                {
                    item.enabled = true;
                }

                foreach (var item in GlobalObject.houseAnchor.GetComponents<LongPressRecognizer>())
                {
                    item.enabled = true;
                }

                GlobalObject.houseAnchor.GetComponent<PinchRecognizer>().enabled = true;

                // The scene object named "CHouse3D" is looked up by name; if it is absent, the
                // loops below throw. Its recognizers are disabled so 3D tap, drag and long-press
                // handlers do not compete with the 2D ones just enabled.
                GameObject CHouse3D_GameObject = GameObject.Find("CHouse3D");

                foreach (var item in CHouse3D_GameObject.GetComponents<TapRecognizer>())
                {
                    item.enabled = false;
                }
                foreach (var item in CHouse3D_GameObject.GetComponents<DragRecognizer>())
                {
                    item.enabled = false;
                }
                foreach (var item in CHouse3D_GameObject.GetComponents<LongPressRecognizer>())
                {
                    item.enabled = false;
                }
                // The 3D camera object is deactivated last, after its TBOrbit component has been
                // switched off.
                GlobalObject.camera3D.gameObject.SetActive(false);
            }
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("checkCloudPanorama end");
    }
    /// <summary>
    /// Runs when the panorama download finishes, receiving the texture and the sphere object that
    /// was passed to downloadPanoramaAsset. It records in isCheckQuanJingIn2D whether it had to
    /// leave 2D, which the close branch of checkCloudPanorama reads later.
    /// </summary>
    public void checkCloudPanoramaCallBack(Texture2D tex,GameObject obj) {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("checkCloudPanoramaCallBack start");
        // Already in 3D: the flag is cleared so a later close stays in 3D and only hides the
        // panorama.
        if (ShareMethods.is3D == true)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("checkCloudPanoramaCallBack 1");
            isCheckQuanJingIn2D = false;
        }
        else
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("checkCloudPanoramaCallBack 2");
            // Coming from 2D: the 3D camera is activated before the scripts are swapped. The 2D
            // camera is then disabled and redirected to newRenderTexture2D, and orbit rotation is
            // enabled.
            isCheckQuanJingIn2D = true;
            GlobalObject.camera3D.gameObject.SetActive(true);
            CHouse2D_API.close2DScript();
            ShareMethods.open3DScript();
            ShareMethods.is3D = true;
            GlobalObject.camera2D.targetTexture = GlobalObject.newRenderTexture2D;
            GlobalObject.camera2D.GetComponent<Camera>().enabled = false;
            GlobalObject.cameraRoam.SetActive(true);
            GlobalObject.camera3D.targetTexture = null;
            ShareMethods.shareMethods.set3DCameraTBOrbitEnabled(true);
            GlobalObject.camera3D.gameObject.GetComponent<TBOrbit>().isrotate = true;
            cHouse3D.CancelDragEnabled_True();
            ShareMethods.Goto3DSetHouseCenterPoint(null);
        }

        // The panorama object is shown and the normal 3D camera hidden before the texture is
        // assigned. panoImgDisplayEnd is reported only after the texture is on the sphere.
        quanJingObj.SetActive(true);
        _3DCamera.SetActive(false);
        obj.GetComponent<Renderer>().material.mainTexture = tex;
        CSencesController.Instance.panoImgDisplayEnd();

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("checkCloudPanoramaCallBack end");

    }

    /// <summary>
    /// Adjusts the 3D view from "code_value": 0 sets field of view, 1 sets near clip plane, 2 sets
    /// the target's local Y, and 3 restores 60, 0.3 and 1.4. Any other code changes nothing.
    /// Example: "0_45.5" sets field of view to 45.5, and "2_1.6" moves the target to height 1.6
    /// with X and Z kept.
    /// </summary>
    public void SetCurCloudPerspective(string cValue) {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCurCloudPerspective start");
        // Both segments are read before the code is checked, so even "3" needs a '_' and a second
        // part, such as "3_0", whose value is ignored.
        string accessodr = cValue.Split('_')[0];
        string pValue = cValue.Split('_')[1];
        if (accessodr == "0")
        {
            // Parsing uses the invariant culture, so the value must use '.' as decimal separator
            // whatever the device locale.
            _3DCamera.GetComponent<Camera>().fieldOfView = float.Parse(pValue, CultureInfo.InvariantCulture);
        }
        else if (accessodr == "1")
        {
            _3DCamera.GetComponent<Camera>().nearClipPlane = float.Parse(pValue, CultureInfo.InvariantCulture);
        }
        else if (accessodr == "2")
        {
            _3DTarget.transform.localPosition = new Vector3(_3DTarget.transform.localPosition.x, float.Parse(pValue, CultureInfo.InvariantCulture), _3DTarget.transform.localPosition.z);
        }
        else if (accessodr == "3")
        {
            _3DCamera.GetComponent<Camera>().fieldOfView = 60;
            _3DCamera.GetComponent<Camera>().nearClipPlane = 0.3f;
            _3DTarget.transform.localPosition = new Vector3(_3DTarget.transform.localPosition.x, 1.4f, _3DTarget.transform.localPosition.z);

        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCurCloudPerspective end");
    }

    /// <summary>
    /// Converts the drawing engine's rooms, doors, windows and floor marks into a CADResult. Every
    /// length and coordinate is multiplied by 10, and the world X and Z axes become the plan's X
    /// and Y. The result is only written to the diagnosis log as JSON; nothing is returned or
    /// stored.
    /// </summary>
    private void CreateCADResult()
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCADResult start");
        CADResult cadResult = new CADResult();
        cadResult.HouseName =  ShareMethods.currentProgramData.name;
        cadResult.Rooms = new List<CADRoom>();
        List<GaiaRoom> engineeRooms = AccurateDrawCreateGObj.current.drawingEnginee.Result.DataContext.GetRooms();
        foreach (var engineeRoom in engineeRooms)
        {
            CADRoom cadRoom = new CADRoom();
            // The room's GUID is used as its name.
            cadRoom.RoomName = engineeRoom.GUID;
            cadRoom.Walls = new List<CADWall>();
            foreach (var item in engineeRoom.GetWalls())
            {
                CADWall cadWall = new CADWall();
                // Example: a wall starting at (1.2, 0, 3.5) gets interiorBeginX 12 and
                // interiorBeginY 35; the height component is dropped.
                cadWall.interiorBeginX = item.StartingPoint.X * 10;
                cadWall.interiorBeginY = item.StartingPoint.Z * 10;
                cadWall.interiorEndX = item.EndingPoint.X * 10;
                cadWall.interiorEndY = item.EndingPoint.Z * 10;
                cadRoom.Walls.Add(cadWall);
            }

            cadResult.Rooms.Add(cadRoom);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCADResult 2");
        cadResult.LandMarks = new List<CADLandMark>();
        List<DoubleFaceAttachment> doubleFaceAttachments = AccurateDrawCreateGObj.current.drawingEnginee.Result.DataContext.GetDoubleFaceAttachments();
        foreach (var item in doubleFaceAttachments)
        {
            CADLandMark cadlandMark = new CADLandMark();
            // Type codes: window 1, any of the three door kinds 0, alcove bulk wall 6. Other
            // attachment types keep CADLandMark's default CurrentType.
            if (item.Type == AttachmentType.Window) //windows
            {
                cadlandMark.CurrentType = 1;
            }
            else if (item.Type == AttachmentType.Door || item.Type == AttachmentType.SlideDoor || item.Type == AttachmentType.VortexDoor) //doors
            {
                cadlandMark.CurrentType = 0;
            }
            else if (item.Type == AttachmentType.AlcoveBulkWall)
            {
                cadlandMark.CurrentType = 6;//特殊橱衣
            }

            // The face-side wall is used when its GUID is set, and the back-side wall only
            // otherwise. If neither is set, the centre and rotation keep their defaults but the
            // size is still filled in.
            if (item.AttachedWallFaceGUID != null && item.AttachedWallFaceGUID.Length > 0)
            {
                GaiaWall w = AccurateDrawCreateGObj.current.drawingEnginee.Result.DataContext.GetWall(item.AttachedWallFaceGUID);
                Vector2 startPos = new Vector2(w.StartingPoint.ToVector3().x, w.StartingPoint.ToVector3().z);
                Vector2 endPos = new Vector2(w.EndingPoint.ToVector3().x, w.EndingPoint.ToVector3().z);
                float anglex = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(startPos, endPos);

            // The centre lies along the wall from its start point by the stored offset. Example:
            // wall (0,0,0)→(4,0,0) with offset 1.5 gives (1.5,0,0), so CentralX is 15 and CentralY
            // is 0. MoveTowards stops at the end point if the offset exceeds the wall length.
            Vector3 vec3 = Vector3.MoveTowards(w.StartingPoint.ToVector3(), w.EndingPoint.ToVector3(), (float)item.OffsetOfFaceWallLineStartingPoint);//偏移坐标
            cadlandMark.CentralX = vec3.x * 10;
            cadlandMark.CentralY = vec3.z * 10;  
            // The wall's angle is truncated to an integer before 180 is added, so fractional
            // degrees are lost.
            cadlandMark.RotationAngle = (int)anglex + 180;
            }
            else if (item.AttachedWallBackGUID != null && item.AttachedWallBackGUID.Length > 0)
            {
                GaiaWall w = AccurateDrawCreateGObj.current.drawingEnginee.Result.DataContext.GetWall(item.AttachedWallBackGUID);
                Vector2 startPos = new Vector2(w.StartingPoint.ToVector3().x, w.StartingPoint.ToVector3().z);
                Vector2 endPos = new Vector2(w.EndingPoint.ToVector3().x, w.EndingPoint.ToVector3().z);
                float anglex = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(startPos, endPos);

                // Same placement as the face-side case, but measured with the back-side offset.
                Vector3 vec3 = Vector3.MoveTowards(w.StartingPoint.ToVector3(), w.EndingPoint.ToVector3(), (float)item.OffsetOfBackWallLineStartingPoint);//偏移坐标
                cadlandMark.CentralX = vec3.x * 10;
                cadlandMark.CentralY = vec3.z * 10;                 
                cadlandMark.RotationAngle = (int)anglex + 180;
            }

            // Size is taken from the attachment's own specification, whichever wall it sits on.
            cadlandMark.CurrentLen = item.Specification.Length * 10;
            cadlandMark.CurrentWidth = item.Specification.Width * 10;



            cadResult.LandMarks.Add(cadlandMark);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCADResult 3");
        List<RoomFloorMark> roomFloorMarks = AccurateDrawCreateGObj.current.drawingEnginee.Result.DataContext.GetRoomFloorMarks();
        foreach (var item in roomFloorMarks)
        {
            CADLandMark cadlandMark = new CADLandMark();
            // Floor mark codes: Platform 7, AcBox 5, AirOutlet 2, Heater 3, AirReturn 4. Other
            // kinds keep the default CurrentType. Floor marks always get rotation 0.
            switch (item.RoomFloorMarkType)
            {
                case RoomFloorMarkType.Platform:
                    cadlandMark.CurrentType = 7;
                    break;
                case RoomFloorMarkType.AcBox:
                    cadlandMark.CurrentType = 5;
                    break;
                case RoomFloorMarkType.AirOutlet:
                    cadlandMark.CurrentType = 2;
                    break;
                case RoomFloorMarkType.Heater:
                    cadlandMark.CurrentType = 3;
                    break;
                case RoomFloorMarkType.AirReturn:
                    cadlandMark.CurrentType = 4;
                    break;
            }
            cadlandMark.CurrentLen = item.Specification.Length * 10;
            cadlandMark.CurrentWidth = item.Specification.Width * 10;
            cadlandMark.CentralX = item.Position.x * 10;
            cadlandMark.CentralY = item.Position.z * 10;
            cadlandMark.RotationAngle = 0;
            cadResult.LandMarks.Add(cadlandMark);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCADResult 4");
        // Exterior walls are exported as an empty list.
        cadResult.ExteriorWalls = new List<CADWall>();

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCADResult 6 json =" + JsonMapper.ToJson(cadResult));
    }

    /// <summary>
    /// Builds the cloud render request for the whole home and sends it as JSON, then restores the
    /// scene: lights, panorama camera, render status, ceiling and wall height. addedLightGUID is
    /// emptied first so each run starts with no recorded lights.
    /// </summary>
    public void CreateHomeModeCloudrenderResult() {
        if (addedLightGUID != null)
        {
            addedLightGUID.Clear();
        }
        else {
            addedLightGUID = new List<string>();
        }
        
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateHomeModeCloudrenderResult begin ");
        CloudRenderResult cloudRenderResult = new CloudRenderResult();
        // Camera data is taken from _3DCamera before any room data is added.
        SetCloudRenderResultCameraData(cloudRenderResult,_3DCamera);

        cloudRenderResult.GUID = ShareMethods.currentProgramData.gUID;
        cloudRenderResult.ID = ShareMethods.currentProgramData.id;
        cloudRenderResult.Points = new List<CloudRenderPointDto>();
        cloudRenderResult.Walls = new List<CloudRenderWallDto>();
        cloudRenderResult.Products = new List<CloudRenderProductDto>();
        cloudRenderResult.CustomizedLights = new List<CloudRenderLightDto>();
        cloudRenderResult.Sun = new CloudRenderSunDto();
        // Only the top-level result has its sun switched on; the nested room results are created
        // with the sun off.
        cloudRenderResult.Sun.IsOpen = true;

        cloudRenderResult.holeRelationRoom = new List<CloudRenderResult>();
        string returnInfo = null;
        bool isFirst = false;
        // The first room that is non-null and not deleted fills the top-level result. Every later
        // one becomes its own CloudRenderResult in holeRelationRoom. Example: rooms [deleted A, B,
        // C] make B the main room and C a nested entry.
        foreach (RoomDto curRoom in ShareMethods.currentProgramData.RoomList)
        {
            if (curRoom == null || curRoom.DeleteStatus == (int)EBoolean.True)
            {
                continue;
            }

            if (isFirst == false)
            {
                isFirst = true;
                
                cloudRenderResult.RoomHeight = ShareMethods.returnRoomHeight(curRoom);
                cloudRenderResult.isHomeMode = 1;
                // In the main room branch, SetLightGObj, the product data and the light data are
                // each wrapped so a failure is logged and the build continues. The other steps are
                // not wrapped, and an exception from them ends the method before any JSON is sent.
                try
                {
                SetLightGObj(curRoom,true);
                }
                catch (Exception ecc)
                 {
                    ShareMethods.shareMethods.AddLogStrMessage("SetLightGObj error = " + ecc.Message);
                }

                cloudRenderResult.RoomGUID = curRoom.gUID;
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultPointData ");
                // Accurate-provider plans take their points from the separate _Accurate setter;
                // every other version uses the standard one.
                if (ShareMethods.currentProgramData.ProviderVersion == (int)ProviderVersion.Accurate)
                {
                    SetCloudRenderResultPointData_Accurate(cloudRenderResult, curRoom);//精度版
                }
                else {
                    SetCloudRenderResultPointData(cloudRenderResult, curRoom);
                }
                
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultProductData ");
                try
                {
                    SetCloudRenderResultProductData(cloudRenderResult, curRoom);
                }
                catch (Exception e)
                {
                    ShareMethods.shareMethods.AddLogStrMessage("SetCloudRenderResultProductData error = " + e.Message);
                }
                

                // Sub-texture data and the sun setup are produced only for the main room, not for
                // nested rooms.
                SetCloudRenderResultSubTex(cloudRenderResult, curRoom);
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultFloorMarkAndWallMarkData ");
                SetCloudRenderResultFloorMarkAndWallMarkData(cloudRenderResult, curRoom);
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultWallData ");
                SetCloudRenderResultWallData(cloudRenderResult, curRoom);
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultCeilAndFloorData ");
                SetCloudRenderResultCeilAndFloorData(cloudRenderResult, curRoom);
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultBoDaXianData ");
                SetCloudRenderResultBoDaXianData(cloudRenderResult, curRoom);
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultLightAndSun ");
                try
                {
                    SetCloudRenderResultLight(cloudRenderResult, curRoom);
                }
                catch (Exception e)
                {
                    ShareMethods.shareMethods.AddLogStrMessage("SetCloudRenderResultLight error = " + e.Message);
                }
                
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultTiJiaoXianAndDingXian ");
                SetCloudRenderResultTiJiaoXianAndDingXian(cloudRenderResult, curRoom);
                SetCloudRenderResultSun(cloudRenderResult, curRoom);

            }
            else
            {
                // In nested rooms only SetLightGObj is guarded; an exception from any later step
                // aborts the whole build.
                try
                {
                    SetLightGObj(curRoom, false);
                }
                catch (Exception e)
                {
                    ShareMethods.shareMethods.AddLogStrMessage("SetLightGObj error = " + e.Message);
                }
                
                CloudRenderResult cloudRenderResult1 = new CloudRenderResult();
                cloudRenderResult1.isHomeMode = 1;
                cloudRenderResult1.GUID = curRoom.gUID;
                // A nested room is identified by the room's own GUID with ID 0, not by the
                // program's GUID and id.
                cloudRenderResult1.ID = 0;
                cloudRenderResult1.RoomHeight = ShareMethods.returnRoomHeight(curRoom);
                cloudRenderResult1.Points = new List<CloudRenderPointDto>();
                cloudRenderResult1.Walls = new List<CloudRenderWallDto>();
                cloudRenderResult1.Products = new List<CloudRenderProductDto>();
                cloudRenderResult1.CustomizedLights = new List<CloudRenderLightDto>();

                cloudRenderResult1.Sun = new CloudRenderSunDto();
                cloudRenderResult1.Sun.IsOpen = false;
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultPointData ");
                if (ShareMethods.currentProgramData.ProviderVersion == (int)ProviderVersion.Accurate)
                {
                    SetCloudRenderResultPointData_Accurate(cloudRenderResult1, curRoom);//精度版
                }
                else {
                    SetCloudRenderResultPointData(cloudRenderResult1, curRoom);
                } 
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultProductData ");
                SetCloudRenderResultProductData(cloudRenderResult1, curRoom);
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultFloorMarkAndWallMarkData ");
                SetCloudRenderResultFloorMarkAndWallMarkData(cloudRenderResult1, curRoom);
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultWallData ");
                SetCloudRenderResultWallData(cloudRenderResult1, curRoom);
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultCeilAndFloorData ");
                SetCloudRenderResultCeilAndFloorData(cloudRenderResult1, curRoom);
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultBoDaXianData ");
                SetCloudRenderResultBoDaXianData(cloudRenderResult1, curRoom);
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultLightAndSun ");
                SetCloudRenderResultLight(cloudRenderResult1, curRoom);
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultTiJiaoXianAndDingXian ");
                SetCloudRenderResultTiJiaoXianAndDingXian(cloudRenderResult1, curRoom);

                // A nested room is kept only if it produced at least one point and one wall;
                // otherwise its data is discarded.
                if (cloudRenderResult1.Points.Count > 0 && cloudRenderResult1.Walls.Count > 0)
                {

                    cloudRenderResult.holeRelationRoom.Add(cloudRenderResult1);
                }

            }

        }

        // Exports each visible wall's ConsolidationMesh as triangles, with one border entry of
        // three points per triangle. Example: a mesh with 12 triangle indices gives 4 entries. X
        // and Z are the mesh's local vertex values, and only Y is multiplied by the wall's local Y
        // scale.
        cloudRenderResult.wallBorders = new List<CloudRenderWallBorderDto>();
        foreach (var item in ShareMethods.currentProgramData.WallList)
        {
            if (item == null || item.DeleteStatus == (int)EBoolean.True) {
                continue;
            }
            
            // Walls that have no scene object are skipped.
            GameObject curWall = ShareMethods.getWallObjectByGUID(item.gUID);
            if (item == null || curWall == null)
            {
                continue;
            }
            
            //homeModeWallStatus为1 不加隐藏墙壁的条件判断
            if (homeModeWallStatus == 2)
            {
                //判断墙体是否只有窗或者门 如果 墙体wallmesh_a 不显示 wallmesh_b 不显示 且墙体缩放的Y>=1 不给轮廓线
                GameObject wallmesh_aGameobject = ShareMethods.GetSubGameObjectBySubName(curWall, "wallmesh_a");
                GameObject wallmesh_bGameobject = ShareMethods.GetSubGameObjectBySubName(curWall, "wallmesh_b");
                if (wallmesh_aGameobject != null && wallmesh_aGameobject.activeSelf == false
                    && wallmesh_bGameobject != null && wallmesh_bGameobject.activeSelf == false)
                {
                    // Example: with both meshes hidden, a wall with Y scale 1.0 is skipped, while
                    // one scaled to 0.5 still gets its border.
                    if(curWall.transform.localScale.y >= 1)
                    {
                        continue;
                    }
                   
                }
            }
                     
            GameObject consolidationGameObject = ShareMethods.GetSubGameObjectBySubName(curWall, "ConsolidationMesh");
            // Every wall that reaches this point must have a "ConsolidationMesh" child with a
            // MeshFilter, or these calls throw and the build stops.
            MeshFilter consolidationMeshFilter = consolidationGameObject.GetComponent<MeshFilter>();
            for (int i = 0; i < consolidationMeshFilter.mesh.triangles.Length; i = i + 3)
            {
                CloudRenderWallBorderDto cloudRenderWallBorderDto = new CloudRenderWallBorderDto();
                cloudRenderWallBorderDto.wallGUID = item.gUID;
                cloudRenderWallBorderDto.isCreated = (int)EBoolean.False;
                cloudRenderWallBorderDto.points = new List<CloudRenderPointDto>();
                int triangle1Index = consolidationMeshFilter.mesh.triangles[i];
                int triangle2Index = consolidationMeshFilter.mesh.triangles[i + 1];
                int triangle3Index = consolidationMeshFilter.mesh.triangles[i + 2];
                CloudRenderPointDto cloudRenderPointDto1 = new CloudRenderPointDto();
                cloudRenderPointDto1.X = consolidationMeshFilter.mesh.vertices[triangle1Index].x;
                cloudRenderPointDto1.Y = consolidationMeshFilter.mesh.vertices[triangle1Index].y * curWall.transform.localScale.y;
                cloudRenderPointDto1.Z = consolidationMeshFilter.mesh.vertices[triangle1Index].z;
                cloudRenderWallBorderDto.points.Add(cloudRenderPointDto1);
                CloudRenderPointDto cloudRenderPointDto2 = new CloudRenderPointDto();
                cloudRenderPointDto2.X = consolidationMeshFilter.mesh.vertices[triangle2Index].x;
                cloudRenderPointDto2.Y = consolidationMeshFilter.mesh.vertices[triangle2Index].y * curWall.transform.localScale.y;
                cloudRenderPointDto2.Z = consolidationMeshFilter.mesh.vertices[triangle2Index].z;
                cloudRenderWallBorderDto.points.Add(cloudRenderPointDto2);
                CloudRenderPointDto cloudRenderPointDto3 = new CloudRenderPointDto();
                cloudRenderPointDto3.X = consolidationMeshFilter.mesh.vertices[triangle3Index].x;
                cloudRenderPointDto3.Y = consolidationMeshFilter.mesh.vertices[triangle3Index].y * curWall.transform.localScale.y;
                cloudRenderPointDto3.Z = consolidationMeshFilter.mesh.vertices[triangle3Index].z;
                cloudRenderWallBorderDto.points.Add(cloudRenderPointDto3);
                cloudRenderResult.wallBorders.Add(cloudRenderWallBorderDto);
            }

        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult RoomCenter ");
        // Computes the X/Y bounding box over the main room's points and every nested room's
        // points, but only when the main room has at least one point. Example: X from 0 to 6 and Y
        // from -2 to 2 give FloorLength 6, FloorHeight 4, centre (3, 0) and Radius √52/2 ≈ 3.61.
        if (cloudRenderResult.Points != null && cloudRenderResult.Points.Count > 0)
        {
            float minX = (float)(cloudRenderResult.Points[0].X);
            float minY = (float)(cloudRenderResult.Points[0].Y);
            float maxX = (float)(cloudRenderResult.Points[0].X);
            float maxY = (float)(cloudRenderResult.Points[0].Y);
            foreach (var item in cloudRenderResult.Points)
            {
                if (minX > (float)(item.X))
                {
                    minX = (float)(item.X);
                }
                if (minY > (float)(item.Y))
                {
                    minY = (float)(item.Y);
                }
                if (maxX < (float)(item.X))
                {
                    maxX = (float)(item.X);
                }
                if (maxY < (float)(item.Y))
                {
                    maxY = (float)(item.Y);
                }
            }
            foreach (var item in cloudRenderResult.holeRelationRoom)
            {
                foreach (var pointitem in item.Points)
                {
                    if (minX > (float)(pointitem.X))
                    {
                        minX = (float)(pointitem.X);
                    }
                    if (minY > (float)(pointitem.Y))
                    {
                        minY = (float)(pointitem.Y);
                    }
                    if (maxX < (float)(pointitem.X))
                    {
                        maxX = (float)(pointitem.X);
                    }
                    if (maxY < (float)(pointitem.Y))
                    {
                        maxY = (float)(pointitem.Y);
                    }
                }
            }

            cloudRenderResult.FloorLength = (maxX - minX);
            cloudRenderResult.FloorHeight = (maxY - minY);
            cloudRenderResult.CenterX = minX + ((maxX - minX) / 2.0f);
            cloudRenderResult.CenterY = minY + ((maxY - minY) / 2.0f);
            cloudRenderResult.Radius = Vector2.Distance(new Vector2( minX, minY), new Vector2(maxX, maxY))/2.0f;
            // A missing sun position is only created with default values. An existing one is moved
            // to the box's edge instead: in the example above X becomes 6.61 and Z becomes 0, with
            // its Y left as it was.
            if (cloudRenderResult.Sun.Position == null)
            {
                cloudRenderResult.Sun.Position = new CloudRenderPointDto();
            }
            else
            {
                cloudRenderResult.Sun.Position.X = cloudRenderResult.CenterX + cloudRenderResult.Radius;
                cloudRenderResult.Sun.Position.Z = cloudRenderResult.CenterY;
            }
        }
        cloudRenderResult.SendMessage = "Success";

        cloudRenderResult.texturechangecolors = ShareMethods.shareMethods.GetCurTextureChangeColorsData();

        // The export image type is set only while a StartRenderPanel window exists; otherwise it
        // keeps its default.
        if (UIBaseManger.GetWindow<StartRenderPanel>() != null)
        {
            cloudRenderResult.ExportImageType  = UIBaseManger.GetWindow<StartRenderPanel>().imageType;
        }
        

        returnInfo = JsonMapper.ToJson(cloudRenderResult);
        

        // The JSON is sent before the scene is restored, so the cleanup below runs after the
        // message has gone out.
        CSencesController.Instance.fnCreateCloudRenderResultEndSendMessage(returnInfo);


        closeSetLight();
        // The panorama camera is turned off only if the flag shows it was enabled for this render,
        // and the flag is reset so the next render starts clear.
        if (isSetQuanJingCamera) {
            isSetQuanJingCamera = false;
            GlobalObject.quanJingXiangJi.SetActive(false);
        }


        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult end ");

        // Status "0" is set after the send, followed by hiding the ceiling and restoring full wall
        // height.
        SetCurCloudRenderStatus("0");

        cHouse3D.showCeilingObject(false);

        
        cHouse3D.HomeModeWallHeight("full");

    }
}
