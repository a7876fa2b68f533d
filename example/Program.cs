// The host's part of the program: builds the scene's root objects (what Unity does when it loads the scene),
// starts the server stand-in and hands standard input to the headless player.
using System;
using UnityEngine;

public static class Program
{
    /// <summary>Builds the scene: the singletons, the cameras, CHouse3D, houseAnchor and the Canvas.</summary>
    public static void BuildScene()
    {
        // Each singleton gets its own root object named after its type, e.g. Root<PCDatabase>()
        // makes an object called PCDatabase; AddComponent on an active object runs Awake at once,
        // so the singletons register in this order.
        Root<UnityToPC>(); Root<ShareMethods>(); Root<PCController>(); Root<RoomStyleAndType>(); Root<DrawRoomScript>();
        Root<PCDatabase>(); Root<DownLoadUIManger>(); Root<DownloadManage>(); Root<UnityDownloadTexture>();
        Root<AccurateDrawCreateGObj>(); Root<CSencesController>(); Root<CUserInterface>();
        new GameObject("Camera2D").AddComponent<Camera>();
        GameObject house = new GameObject("CHouse3D");
        house.AddComponent<TapRecognizer>();
        house.AddComponent<DragRecognizer>();
        house.AddComponent<LongPressRecognizer>();
        GameObject camera3D = Child(house, "Camera3D");
        camera3D.AddComponent<Camera>();
        camera3D.AddComponent<TBOrbit>();
        GameObject target = Child(house, "Target3D");
        // Target3D sits 1.4 above the house origin; CHouse3D uses its world position as the camera
        // target in render requests.
        target.transform.localPosition = new Vector3(0, 1.4f, 0);
        Child(house, "CameraRoam").SetActive(false);
        Child(house, "QuanJingXiangJi").SetActive(false);
        GameObject quanJing = Child(house, "QuanJing");
        GameObject sphere = Child(quanJing, "QuanJingQiu");
        sphere.AddComponent<MeshRenderer>();
        quanJing.SetActive(false);
        camera3D.SetActive(false);
        // CHouse3D is added after its children exist, and its four references are assigned only
        // after its Awake has run.
        CHouse3D cHouse3D = house.AddComponent<CHouse3D>();
        cHouse3D._3DCamera = camera3D;
        cHouse3D._3DTarget = target;
        cHouse3D.quanJingObj = quanJing;
        cHouse3D.quanJingQiuObj = sphere;
        GameObject anchor = new GameObject("houseAnchor");
        anchor.AddComponent<DragRecognizer>();
        anchor.AddComponent<TapRecognizer>();
        anchor.AddComponent<LongPressRecognizer>();
        anchor.AddComponent<PinchRecognizer>();
        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<RectTransform>();
        Child(canvas, "QrCodeManger").AddComponent<QrCodeManger>();
        canvas.AddComponent<UIManger>();
        canvas.AddComponent<UIBaseManger>();
    }

    static void Root<T>() where T : Component
    {
        new GameObject(typeof(T).Name).AddComponent<T>();
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        // SetParent keeps the world position, which matches the local position here because every
        // parent stays at the origin.
        go.transform.SetParent(parent.transform);
        return go;
    }

    /// <summary>
    /// What the outer app hands over at start: "open ID" opens the server's design in the editor (in 3D with "3d"),
    /// "details ID" shows its solution details.
    /// </summary>
    static void HandOver(string what, int solutionID, bool in3D)
    {
        HeadlessPlayer.RunUntilIdle();
        // The callback looks only at detail.IsOperationSuccess; on failure it prints the error and
        // nothing opens.
        PCController.pcController.personGetSolutionDetail(solutionID, (ok, detail) =>
        {
            if (!detail.IsOperationSuccess)
            {
                Console.WriteLine(detail.ErrorMessage);
            }
            else if (what == "details")
            {
                ViewSolutionsDetailsPanel panel = UIManger.Instance.OpenPanel<ViewSolutionsDetailsPanel>();
                panel.Initialize(detail.Result, solutionID, true);
                panel.Open();
            }
            else
            {
                // Any word other than "details" opens the design, so "open" and unknown words
                // behave alike; is3D and the left menu are set only after the design opens.
                PCController.pcController.OpenExistingDesign(detail.Result, solutionID, 0);
                ShareMethods.is3D = in3D;
                UIBaseManger.GetWindow<LeftMenuManger>().change2D3DViewReloadMenu(in3D);
            }
        });
    }

    public static void Main(string[] args)
    {
        // The server listens on the port of the configured server URL; Uri gives the scheme's
        // default port when none is written.
        StandInServer server = StandInServer.Start(new Uri(PCController.Settings.ServerUrl).Port);
        try
        {
            BuildScene();
            if (args.Length >= 2)
            {
                // args[1] must be an integer, or int.Parse throws before the player runs; 3D is on
                // only when a third argument is exactly "3d".
                HandOver(args[0], int.Parse(args[1]), args.Length > 2 && args[2] == "3d");
            }
            HeadlessPlayer.Run(Console.In, Console.Out);
        }
        finally
        {
            // Runs whether the hand-over or the player returns or throws, so a started server is
            // always stopped.
            server.Stop();
        }
    }
}
