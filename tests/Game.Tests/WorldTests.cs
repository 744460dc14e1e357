using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using MyIails;
using UnityEngine;
using Xunit;

/// <summary>
/// World: moving through town portals and between a scene's lines, from the systems' requests
/// through the game server stand-in to the registered handlers and the systems' state.
/// </summary>
public class WorldTests
{
    static void Pump(Func<bool> done)
    {
        TestGame.Pump(done);
    }

    static void Stop(GameServer server)
    {
        TestGame.Stop(server);
    }

    [Fact]
    public void TownPortalTakesTheRoleToThePortalsPlace()
    {
        GameServer server = TestGame.StartAndEnter("WorldPortal");
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            player.TeleportToPortal(1);     // Assets/Data/PortalStorage: scene 1 at (12.5, 8)
            Pump(() => player.Position.x == 12.5f);

            Assert.Equal(1, player.LocalSceneID);
            Assert.Equal(new Vector3(12.5f, 0f, 8f), player.Position);
            Assert.False(GSocket.ProtocalFlag);
        }
        finally
        {
            Stop(server);
        }
    }

    [Fact]
    public void PaidOrUnknownPortalMovesNobody()
    {
        GameServer server = TestGame.StartAndEnter("WorldPaidPortal");
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            Vector3 before = player.Position;
            foreach (ushort portal in new ushort[] { 2, 99 })    // 2 is paid (Teleport_Money), 99 none
            {
                player.TeleportToPortal(portal);
                Assert.True(GSocket.ProtocalFlag);
                Pump(() => !GSocket.ProtocalFlag);
                Assert.False(GSocket.ProtocalFlag);
            }
            // Whatever those moved would come before the answer to a later request.
            SceneSys scene = MonoSingleton<SceneSys>.Inst;
            scene.SetBranchNo(0, null);
            scene.SendGetBranchInfo();
            Pump(() => scene.BranchNo != 0);
            Assert.Equal(before, player.Position);
        }
        finally
        {
            Stop(server);
        }
    }

    /// <summary>
    /// The diary's teleport (UI044 -> GPlayerData.GetPortalCommand, UIUse MissionTeleport) takes the
    /// role to its step's NPC for 10 gold: mission 9003's, Xuchang's guard (scene 2, NPC 3 at (8, 5)).
    /// A place with no NPC is refused and costs nothing (the gold then pays the right one).
    /// </summary>
    [Fact]
    public void DiaryTeleportTakesTheRoleToTheStepsNpcForGold()
    {
        GameServer server = TestGame.StartAndEnter("WorldDiaryTeleport");
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            Assert.True(server.SetGold("WorldDiaryTeleport", 10));
            player.GoldMoney = 10;
            sPathFindNpc step = Singleton<GData>.Inst.GetMissionData(9003).StepAy[1].PathFindNpcAy[0];
            sPathFindNpc nowhere = step;
            nowhere.SceneIndex = 99;
            int sent = 0;
            foreach (sPathFindNpc place in new[] { nowhere, step })
            {
                player.GetPortalCommand(new sMissionPortalConsume(place), cmd => { cmd.Invoke(null); sent++; });
                Pump(() => sent > 0);
                sent = 0;
            }
            Pump(() => player.LocalSceneID == 2 && player.GoldMoney == 0);

            Assert.Equal(2, player.LocalSceneID);
            Assert.Equal(new Vector3(8f, 0f, 5f), player.Position);
            Assert.Equal(0u, player.GoldMoney);
        }
        finally
        {
            Stop(server);
        }
    }

    [Fact]
    public void LineListGivesTheScenesLines()
    {
        GameServer server = TestGame.StartAndEnter("WorldLines");
        try
        {
            SceneSys scene = MonoSingleton<SceneSys>.Inst;
            scene.SetBranchNo(0, null);
            scene.SendGetBranchInfo();
            Pump(() => scene.BranchNo != 0);

            Assert.Equal(GameServer.BRANCHES, scene.BranchNo);
            // nobody else is on line here
            Assert.False(scene.GetBranchType(0));
            Assert.False(scene.GetBranchType(GameServer.BRANCHES - 1));
            Assert.False(scene.GetBranchType(GameServer.BRANCHES));
        }
        finally
        {
            Stop(server);
        }
    }

    /// <summary>
    /// A new role enters the new-hand training ground (scene 999) and counts as new: the purchase
    /// system skips its data. The show's end (SceneSys.SkipNewHandBattleScene, event 20026's effect
    /// 100) asks 001-068: the role enters the town, no longer new, and the first-purchase offer
    /// (activity 17) loads.
    /// </summary>
    [Fact]
    public void NewHandShowsEndTakesTheRoleToTownAndOpensThePurchaseOffer()
    {
        GameServer server = TestGame.StartAndEnter("WorldNewHand");
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            PurchaseSys purchase = Singleton<PurchaseSys>.Inst;
            Assert.Equal(NewHandBattle.NewHandBattleSceneID, player.LocalSceneID);
            Assert.True(NewHandBattle.isNewHand);
            purchase.InitData();
            Assert.False(GSocket.ProtocalFlag);

            SceneSys scene = MonoSingleton<SceneSys>.Inst;
            scene.SkipNewHandBattleScene();
            // still in the training ground, the client reports its place there (Main.FixedUpdate)
            scene.SendMove(NewHandBattle.BornPosition);
            Pump(() => player.LocalSceneID == 1 && !NewHandBattle.isNewHand);
            Assert.Equal(1, player.LocalSceneID);
            Assert.False(NewHandBattle.isNewHand);
            // the role stands at the town's start, not at the ground's place: a line change says where
            scene.SetBranchNo(0, null);
            scene.SendGetBranchInfo();
            Pump(() => scene.BranchNo != 0);
            scene.SendChangeBranch(2);
            Pump(() => scene.Branch == 2);
            Assert.Equal(Vector3.zero, player.Position);

            purchase.InitData();
            Pump(() => purchase.ActPurchaseTitle != string.Empty);
            Assert.Equal("首儲大禮", purchase.ActPurchaseTitle);
        }
        finally
        {
            Stop(server);
        }
    }

    /// <summary>
    /// Leaving a scene (PlayerData.Clear) hands the player's passenger back first, then the
    /// player's role: the passenger of a player's own role (PlayerData makes it TeamFightPlayer)
    /// leaves that role to the player, so the factory gets it once and the next roles it gives
    /// (the next scene's NPCs) are live and distinct, not the role a second return destroyed.
    /// </summary>
    [Fact]
    public void PlayersRoleGoesBackToTheFactoryOnce()
    {
        TestGame.Reset();
        RoleFactory factory = MonoSingleton<RoleFactory>.Inst;
        RoleController role = factory.CreateRole(eCreateType.Player, new Appearance(), Vector3.zero, Quaternion.identity);
        Passenger passenger = role.gameObject.AddComponent<Passenger>();
        passenger.SetPassenger(EPassengerType.TeamFightPlayer, role, -1);
        MonoSingleton<PassengerManager>.Inst.Register(passenger);

        MonoSingleton<PassengerManager>.Inst.ReturnPassengers(passenger);
        Assert.True(role.gameObject.activeSelf);
        factory.Return(role);
        EngineLoop.Tick();

        RoleController first = factory.CreateRole(eCreateType.NPC, new Appearance(), Vector3.zero, Quaternion.identity);
        RoleController second = factory.CreateRole(eCreateType.NPC, new Appearance(), Vector3.zero, Quaternion.identity);
        Assert.True(first != null && second != null);
        Assert.NotSame(first, second);
    }

    /// <summary>
    /// A role's body effect set again by the same appearance (UpdateBody after an appearance
    /// update that keeps the model) is still one effect: clearing it leaves the role none.
    /// </summary>
    [Fact]
    public void BodyEffectSetAgainIsClearedAtOnce()
    {
        TestGame.Reset();
        RoleController role = MonoSingleton<RoleFactory>.Inst.CreateRole(eCreateType.NPC, new Appearance(), Vector3.zero, Quaternion.identity);
        role.modelController.bone_Body = role.transform;
        sModelEffect effect = new sModelEffect { ID = 4038, Bone = EModelBone.Body };
        role.modelController.SetModelEffect(effect, true);
        role.modelController.SetModelEffect(effect, true);

        role.modelController.ClearModelEffect(effect.ID);
        object current = typeof(ModelController).GetField("mCurrentModelEffect", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(role.modelController);
        Assert.Equal(0, ((sModelEffect)current).ID);
    }

    /// <summary>
    /// The ground under a place is the top of the terrain's collider (a map block's, on the
    /// terrain layer): a role's own colliders are not ground, so a role set down on the ground
    /// stays there (each step put it on top of its own capsule before).
    /// </summary>
    [Fact]
    public void FloorPositionIsTheTerrainsTopNotARolesCollider()
    {
        TestGame.Reset();
        GameObject ground = BlockColliderController.MakePrefab();
        ground.SetActive(true);
        ground.GetComponent<BlockColliderController>().SetInfo(true, new Vector3(0f, -0.5f, 0f), Vector3.zero, new Vector3(45f, 1f, 45f));
        Vector3 place = new Vector3(3f, 0f, 4f);
        RoleController role = MonoSingleton<RoleFactory>.Inst.CreateRole(eCreateType.Player, new Appearance(), place, Quaternion.identity);

        Assert.Equal(place, role.transform.position);
        Assert.Equal(place, GFunction.GetFloorPosition(role.transform.position));
    }

    /// <summary>
    /// A main camera already in the scene is the one the scene's camera control takes: after one layer shown alone
    /// (a skill's or a show's focus), the default mask is that camera's own again.
    /// </summary>
    [Fact]
    public void SceneCameraFoundInTheSceneGetsItsOwnMaskBack()
    {
        TestGame.Reset();
        Camera found = new GameObject("Main Camera").AddComponent<Camera>();
        found.tag = "MainCamera";
        int mask = found.cullingMask;
        CameraControl control = MonoSingleton<SceneSys>.Inst.CameraControl;
        Assert.Same(found, control.MainCamera);
        control.SetCameraLayer(9);
        control.RestDefaultMask();
        Assert.Equal(mask, found.cullingMask);
    }

    /// <summary>
    /// Xuchang's guard's event (9604) runs a reading bar: effect 266 opens UI054 with its text and
    /// the event waits; when the bar has run its 2 s the event goes on to its report and ends.
    /// </summary>
    [Fact]
    public void ReadingBarOfAnEventRunsAndTheEventGoesOnWhenItEnds()
    {
        GameServer server = TestGame.StartAndEnter("WorldReadingBar");
        try
        {
            UI054_ProgressInScene bar = PvpTests.LoadPage<UI054_ProgressInScene>(54);
            TSM_EventManager events = Singleton<TSM_EventManager>.Inst;
            MonoSingleton<SceneSys>.Inst.IsLoadingComplete = true;
            events.EventIDTrigEvent(new GameObject("guard"), 9604);
            Assert.True(bar.Visible);
            Assert.Equal("通報中…", bar.mCurrentSeconds.text);
            Assert.True(events.InEvent);

            Pump(() => { EngineLoop.Tick(); return !events.InEvent; });
            Assert.False(bar.Visible);
            Assert.Equal(1f, bar.mProgressBar.value);
            Assert.False(events.InEvent);
        }
        finally
        {
            Stop(server);
        }
    }

    /// <summary>
    /// (A step of StartTests' run, the one player process: the role stands in scene 1 on the
    /// main screen.) A joystick drag to the screen's right walks the role that way on the ground
    /// (the camera looks along (1, 0, 1)) while held, and the role stops when it is released.
    /// </summary>
    internal static void JoystickDragMovesTheRoleUntilReleased(Player.Host host)
    {
        PlayerData self = MonoSingleton<PlayerManager>.Inst.Self;
        Vector3 start = self.Position;
        host.Execute("drag UI049/Base 60 0 1");
        Vector3 moved = self.Position - start;
        Assert.True(moved.magnitude > 1f && Vector3.Dot(moved.normalized, new Vector3(1f, 0f, 1f).normalized) > 0.98f, "the drag moved the role by " + moved);
        Vector3 released = self.Position;
        host.Wait(0.5);
        Assert.Equal(released, self.Position);
    }

    /// <summary>
    /// (A step of StartTests' run.) The world map opens from UI002 on the local map, whose NPC list
    /// walks the role to Liu Bei; his event goes back to the main screen as it starts (EnterEvent),
    /// so when the talk is skipped the main screen shows, not the map.
    /// </summary>
    internal static void WorldMapsNpcListWalksTheRoleToTheNpc(Player.Host host)
    {
        host.Execute("call UI002 OpenWorldMap");
        Assert.True(StartTests.Until(host, "ScrollSys/0/mName \"劉備\"", 5), "the map lists no Liu Bei" + StartTests.Tail(host));
        host.Execute("click UI041/LocalMapGroup/VendorScroll/ScrollSys/0/mButton");
        Assert.True(StartTests.Until(host, "UI046/Right/Rightlable/RightName \"劉備\"", 15), "no talk with Liu Bei" + StartTests.Tail(host));
        host.Execute("click UI046/Center/BtnSkip");
        Assert.True(StartTests.Until(host, "screen UI002", 5), "the main screen did not come back" + StartTests.Tail(host));
        Assert.DoesNotContain("screen UI041", host.Execute("ui"));
    }

    /// <summary>
    /// (A step of StartTests' run.) The buyer on the map's NPC list: the role walks to him and his event opens the
    /// collection page, whose reset row reads the day's resets and their most; it closes back to the main screen.
    /// </summary>
    internal static void TheBuyerOpensTheCollectionPage(Player.Host host)
    {
        host.Execute("call UI002 OpenWorldMap");
        Assert.True(StartTests.Until(host, "ScrollSys/2/mName \"收購商人\"", 5), "the map lists no buyer" + StartTests.Tail(host));
        host.Execute("click UI041/LocalMapGroup/VendorScroll/ScrollSys/2/mButton");
        Assert.True(StartTests.Until(host, "UI059/mResetCountObj/mResetCountMsg \"今日重置：0/2\"", 15), "no collection page" + StartTests.Tail(host));
        host.Execute("click UI059/BtnClose");
        Assert.DoesNotContain("screen UI059", host.Execute("ui"));
    }

    /// <summary>
    /// (A step of StartTests' run.) On the world map Xuchang's panel lists its pub's warrior (pub 101, the pub list
    /// the map asks for first); the slot opens his view, and the pages close back to the main screen.
    /// </summary>
    internal static void XuchangsPanelShowsItsPubWarrior(Player.Host host)
    {
        host.Execute("click UI002/mMiniMapBG");
        Assert.True(StartTests.Until(host, "UI041/SwitchButton", 5), "the map did not open" + StartTests.Tail(host));
        host.Execute("click UI041/SwitchButton");
        Assert.True(StartTests.Until(host, "WorldMapBtnRoot/TownBtn_2", 5), "no Xuchang on the world map" + StartTests.Tail(host));
        host.Execute("click UI041/WorldMapGroup/WorldMapContainer/mapImage/WorldMapBtnRoot/TownBtn_2");
        const string SLOT = "UI041/WorldMapGroup/TownWarriorRect/TownWarriorBtnContainer/mTownWarriorBtnImgAy0";
        Assert.True(StartTests.Until(host, SLOT + " [click]", 5), "Xuchang's panel lists no warrior" + StartTests.Tail(host));
        host.Execute("click " + SLOT);
        Assert.True(StartTests.Until(host, "UI017/mName \"趙雲\"", 5), "the slot showed no warrior" + StartTests.Tail(host));
        host.Execute("click UI017/BtnClose");
        host.Execute("click UI041/BtnClose");
        Assert.True(StartTests.Until(host, "screen UI002", 5), "the main screen did not come back" + StartTests.Tail(host));
    }
}
