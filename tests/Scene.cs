using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The program as the start command runs it: server stand-in, scene, headless player.</summary>
public class Scene
{
    static StandInServer server;
    /// <summary>
    /// Unique per process, so separate test runs do not share persisted files.
    /// </summary>
    public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "homedesign-tests-" + Environment.ProcessId);

    public Scene()
    {
        if (server == null)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // Set before the server starts and before any scene is built, so the program reads
            // these values.
            Environment.SetEnvironmentVariable("SERVER_URL", "http://127.0.0.1:" + port);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
            server = StandInServer.Start(port);
        }
        // Every static the program keeps is reset so that no test sees state left by another.
        HeadlessPlayer.Reset();
        ZFTools.IsVip = false;
        ShareMethods.is3D = false;
        ShareMethods.currentProgramData = null;
        ShareMethods.currentClickRoomGUID = string.Empty;
        PCController.saveStatus = 0;
        PCController.isDesignBtnClick = false;
        PCController.backExitDesign = false;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Program.BuildScene();
        HeadlessPlayer.RunUntilIdle();
    }

    /// <summary>Opens the shipped design 501 as the outer app does (stateID 1: as a new copy).</summary>
    public Scene OpenDesign(int stateID = 0)
    {
        // The callback only runs once the player processes the request, which is why RunUntilIdle
        // follows before returning.
        PCController.pcController.personGetSolutionDetail(501, (ok, d) => PCController.pcController.OpenExistingDesign(d.Result, 501, stateID));
        HeadlessPlayer.RunUntilIdle();
        return this;
    }

    public string Do(string line)
    {
        return HeadlessPlayer.Execute(line);
    }
}
