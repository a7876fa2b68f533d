/*
 * Drives the room edit panel, the combine-group mode, the smart design panel with its cancel
 * panel, and the render tip. Each test builds a fresh Scene, which resets static state, and then
 * sends text commands (show, pick, type, click, send). It asserts both on the shown UI text and on
 * the shared room data. OpenDesign loads the rooms that Rooms reads. Some steps invoke buttons
 * directly instead of through commands, so that no frames run in between.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 8, 20, 21, 22: room edit / delete, combine group, smart design and its cancel, render tip.</summary>
public class RoomEditTests
{
    /// <summary>
    /// Prefix shared by every path into the room panel; TrimEnd('/') turns it back into the panel's
    /// own path when the whole panel is shown.
    /// </summary>
    const string Panel = "Canvas/RoomChickMessage2DPanel/";

    /// <summary>
    /// Read live on every use, so it reflects the design loaded by the current Scene; before
    /// OpenDesign it would dereference the null currentProgramData the Scene constructor sets.
    /// </summary>
    static List<RoomDto> Rooms => ShareMethods.currentProgramData.RoomList;

    static void OpenRoom(RoomDto r)
    {
        // Serialises the room's identity and current values into a ChangeType payload, with
        // RoomHeight filling both height fields.
        ChangeType ct = new ChangeType { paramsAry = new ChangeTypeParams { gUID = r.gUID, RoomName = r.RoomName, roomStyleID = r.roomStyleID, romeTypeCode = r.romeTypeCode, RoomHeight = r.RoomHeight, height = r.RoomHeight } };
        UIBaseManger.GetWindow<RoomChickMessage2DPanel>().Open(JsonMapper.ToJson(ct));
        // Lets the panel finish opening before the test reads it.
        HeadlessPlayer.RunUntilIdle();
    }

    [Fact]
    public void RoomShowsItsValuesAndSureChangesItInTheDesign()
    {
        Scene scene = new Scene().OpenDesign();
        RoomDto room = Rooms[0];
        OpenRoom(room);
        string shown = scene.Do("show " + Panel.TrimEnd('/'));
        Assert.Contains("functionDrop [dropdown \"" + room.RoomName + "\"]", shown);
        Assert.Contains("styleDrop [dropdown \"" + RoomStyleAndType.Instance.FindRoomStyleByCode(room.roomStyleID) + "\"]", shown);
        Assert.Contains("heigtInput [input \"" + room.RoomHeight.ToString("F0") + "\"]", shown);

        // The assertions below expect each code to be the picked index plus one: function index 5
        // gives type code 6 named 书房, and style index 3 gives style ID 4.
        scene.Do("pick " + Panel + "functionDrop 5");
        scene.Do("pick " + Panel + "styleDrop 3");
        scene.Do("type " + Panel + "heigtInput 3000");
        scene.Do("click " + Panel + "sureBtn");

        Assert.Equal("书房", room.RoomName);
        Assert.Equal(6, room.romeTypeCode);
        Assert.Equal(4, room.roomStyleID);
        Assert.Equal(3000, room.RoomHeight);
        // A successful save also closes the panel.
        Assert.Contains("not active", scene.Do("show " + Panel.TrimEnd('/')));
    }

    [Fact]
    public void HeightOutOfRangeOrNotANumberIsRefusedAndDeleteAsksFirst()
    {
        Scene scene = new Scene().OpenDesign();
        RoomDto room = Rooms[1];
        double height = room.RoomHeight;
        OpenRoom(room);
        // 5 is below the lower bound of 10 in the tip, and abc is not a number; each must raise
        // the same tip, keep the old height and leave the panel open for another try.
        foreach (string bad in new[] { "5", "abc" })
        {
            scene.Do("type " + Panel + "heigtInput " + bad);
            scene.Do("click " + Panel + "sureBtn");
            Assert.Contains("请输入10到100000000之间的数字", scene.Do("show Canvas/AlertGlobalTipPanel"));
            Assert.Equal(height, room.RoomHeight);
            Assert.DoesNotContain("not active", scene.Do("show " + Panel + "sureBtn"));
        }

        // Delete goes through a confirmation panel; cancelling must leave DeleteStatus at 0 and
        // the room panel still usable.
        scene.Do("click " + Panel + "delBtn");
        Assert.Contains("Title \"删除房间\"", scene.Do("show Canvas/ClickToDeletePanel"));
        scene.Do("click Canvas/ClickToDeletePanel/cancelBtn");
        Assert.Equal(0, room.DeleteStatus);
        Assert.DoesNotContain("not active", scene.Do("show " + Panel + "delBtn"));

        scene.Do("click " + Panel + "delBtn");
        scene.Do("click Canvas/ClickToDeletePanel/sureBtn");
        // Confirming marks only this room as deleted, since Rooms[0] stays at 0, and closes the
        // room panel.
        Assert.Equal((int)EBoolean.True, room.DeleteStatus);
        Assert.Equal(0, Rooms[0].DeleteStatus);
        Assert.Contains("not active", scene.Do("show " + Panel.TrimEnd('/')));
    }

    [Fact]
    public void CombineCompleteMakesTheGroupAndCancelLeavesTheMode()
    {
        // No design is opened here: combining works on product GUIDs alone, and p1 to p4 are plain
        // strings sent to the controller.
        Scene scene = new Scene();
        CSencesController c = CSencesController.Instance;
        int before = c.productGroups.Count;
        // Argument 0 enters add-group mode and shows the combine panel with its complete button.
        scene.Do("send CSencesController fnOpenOrCloseAddGroup 0");
        Assert.Contains("completeBtn", scene.Do("show Canvas/CombinePanel"));
        scene.Do("send CSencesController fnSelectGroupProduct p1");
        scene.Do("send CSencesController fnSelectGroupProduct p2");
        scene.Do("click Canvas/CombinePanel/bottom/completeBtn");
        Assert.False(c.isAddGroup);
        // Completing adds exactly one group holding the two selected GUIDs and leaves add-group
        // mode.
        Assert.Equal(before + 1, c.productGroups.Count);
        Assert.Contains(c.productGroups.Values, g => g.Count == 2 && g.Contains("p1") && g.Contains("p2"));
        Assert.Contains("not active", scene.Do("show Canvas/CombinePanel"));

        // Cancel drops the selection; completing with nothing selected makes no group.
        scene.Do("send CSencesController fnOpenOrCloseAddGroup 0");
        scene.Do("send CSencesController fnSelectGroupProduct p3");
        scene.Do("click Canvas/CombinePanel/top/desBtn");
        Assert.False(c.isAddGroup);
        Assert.Empty(c.addGroupProductGUIDs);
        // p4 is selected while the mode is off, and the mode is then reopened, so complete sees an
        // empty selection and the group count stays at before + 1.
        scene.Do("send CSencesController fnSelectGroupProduct p4");
        scene.Do("send CSencesController fnOpenOrCloseAddGroup 0");
        scene.Do("click Canvas/CombinePanel/bottom/completeBtn");
        Assert.Equal(before + 1, c.productGroups.Count);
        Assert.Contains("not active", scene.Do("show Canvas/CombinePanel"));
    }

    [Fact]
    public void SmartDesignStylesEveryRoomAndTheCancelButtonGoesWhenDone()
    {
        Scene scene = new Scene().OpenDesign();
        // Renames the second room so that the smart design gives it the matching type code 6,
        // checked below.
        Rooms[1].RoomName = "书房";
        // Menu entry 8 opens the AI room panel, whose style dropdown starts on 现代简约.
        scene.Do("click Canvas/LeftMenuManger/level1/Viewport/Content/8");
        Assert.Contains("styleDrop [dropdown \"现代简约\"]", scene.Do("show Canvas/LeftMenuManger/AIRoomPanel"));
        scene.Do("pick Canvas/LeftMenuManger/AIRoomPanel/styleDrop 2");
        scene.Do("click Canvas/LeftMenuManger/AIRoomPanel/startBtn");
        // Style index 2 becomes ID 3 on every room; when the run finishes, the tip appears and
        // both the cancel panel and the AI panel close.
        Assert.All(Rooms, r => Assert.Equal(3, r.roomStyleID));
        Assert.Equal(6, Rooms[1].romeTypeCode);
        Assert.Contains("智能设计完成", scene.Do("show Canvas/AlertGlobalTipPanel"));
        Assert.Contains("not active", scene.Do("show AiRoomCancelPanel"));
        Assert.Contains("not active", scene.Do("show Canvas/LeftMenuManger/AIRoomPanel"));
    }

    [Fact]
    public void CancelStopsTheGenerationBetweenRoomsAndASecondCancelPanelDestroysItself()
    {
        Scene scene = new Scene().OpenDesign();
        scene.Do("click Canvas/LeftMenuManger/level1/Viewport/Content/8");
        // Style index 4 means the finished first room gets ID 5.
        scene.Do("pick Canvas/LeftMenuManger/AIRoomPanel/styleDrop 4");
        // No frames run between start and cancel: the first room is done, the second not yet.
        GameObject.Find("Canvas/LeftMenuManger/AIRoomPanel/startBtn").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(5, Rooms[0].roomStyleID);
        // The cancel panel is reached through its static Instance and must be visible while
        // generation runs.
        Button cancel = AiRoomCancelPanel.Instance.cancelBtn;
        Assert.True(cancel.gameObject.activeInHierarchy);
        // Cancelling before any frame runs means the second room never receives style 5 and keeps
        // 2.
        cancel.onClick.Invoke();
        HeadlessPlayer.RunUntilIdle();
        Assert.Equal(2, Rooms[1].roomStyleID);
        Assert.Contains("not active", scene.Do("show AiRoomCancelPanel"));

        AiRoomCancelPanel first = AiRoomCancelPanel.Instance;
        // A second copy of the prefab must destroy itself within its first frames, leaving the
        // existing instance as Instance.
        GameObject second = Object.Instantiate(Resources.Load<GameObject>("UI/AiRoomCancelPanel"));
        HeadlessPlayer.RunUntilIdle();
        // Unity's bool conversion is false for a destroyed object, so this checks that the copy is
        // gone.
        Assert.False(second);
        Assert.True(first);
        Assert.Same(first, AiRoomCancelPanel.Instance);
    }

    [Fact]
    public void RenderTipOpensWithItsFrames()
    {
        Scene scene = new Scene();
        RenderTipImagePanel tip = UIBaseManger.GetWindow<RenderTipImagePanel>();
        // An empty argument is enough to open it; it shows frame 0 of four loaded sprites, none of
        // them missing.
        tip.Open(string.Empty);
        Assert.Contains("tipImage [image 0", scene.Do("show Canvas/RenderTipImagePanel"));
        Assert.Equal(4, tip.sprite.Length);
        Assert.All(tip.sprite, s => Assert.NotNull(s));
    }
}
