/*
 * Checks pickups, props, pet skills, role and item data, the spawn pool, and level data round
 * trips, all against objects built in code. Spawn makes an inactive template with a trigger
 * SphereCollider and either PickupSpawn or PropSpawn, choosing by whether the generic type is
 * PickUpType. Its last number is the pickup count or the prop duration. Templates go into
 * SpawnManager.Instance.pickups or props, and Place asks the manager for an instance by spawn type
 * and id, then positions and activates it so the player collects it by running into it. Coins
 * reads the stored PickUp_COIN_MOVE count, which is how collection is checked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SkillsTests
{
    // pickup (PickUpType, num) or prop (PropSpawnType, duration) prefab
    static SpawnBase Spawn<T>(int id, T type, int num)
    {
        // Prefab creates the object already deactivated, so the template itself never takes part
        // in play.
        GameObject go = Prefab("Spawn" + id, typeof(SphereCollider), type is PickUpType ? typeof(PickupSpawn) : typeof(PropSpawn));
        go.collider.isTrigger = true;
        SpawnBase s = go.GetComponent<SpawnBase>();
        s.spawnID = id;
        // T is cast through object because a generic type parameter can't be cast straight to an
        // enum. A prop takes num as its duration; a pickup gets one PickupData whose id equals the
        // spawn id and whose num is the count.
        if (s is PropSpawn prop) { prop.propType = (PropSpawnType)(object)type; prop.duration = num; }
        else ((PickupSpawn)s).pickupDatas = new[] { new PickupData { id = id, num = num, type = (PickUpType)(object)type } };
        return s;
    }

    static GameObject Place(SpawnType t, int id, Vector3 pos)
    {
        // The manager hands back an inactive object for the type and id, so Place moves it before
        // activating it.
        GameObject go = SpawnManager.Instance.GetSpawnObject(t, id);
        go.transform.position = pos;
        go.SetActive(true);
        return go;
    }

    static void Use(SkillType t, float duration) { GameEventDispatcher.dispatcherEvent(null, new UsePetSkillEvent(t, duration)); }

    const SpawnType Pick = SpawnType.收集物;

    static int Coins() { return PlayerPrefs.GetInt("PickUp_COIN_MOVE"); }

    static GameObject Prefab(string name, params Type[] comps)
    {
        // The object is deactivated before components are added, so by Unity's rules their Awake
        // doesn't run on the template.
        GameObject go = new GameObject(name);
        go.SetActive(false);
        foreach (Type t in comps) go.AddComponent(t);
        return go;
    }

    // target: pickups of id 1
    static void LevelMode()
    {
        Master.isLevelMode = true;
        GameObject go = new GameObject("Level");
        // Level type 1 finishes at 100 pickups of id 1, and isLevelMode is set globally before
        // LevelModelManager is initialised.
        go.AddComponent<ModelLevelManager>().levelMessage = new ModelLevelMessage { levelType = 1, targetIds = new[] { 1 }, finishNum = 100 };
        go.AddComponent<LevelModelManager>().Initialize();
    }

    [Fact]
    public void Coin_CountedOncePooled()
    {
        TestScene.Player();
        SpawnManager.Instance.pickups = new[] { Spawn(1, PickUpType.COIN_MOVE, 1) };
        // A coin 5 ahead is collected within a second. The score exceeds the distance by exactly
        // 1, the count is 1 and the coin is deactivated. Half a second more shows it is not
        // counted again.
        GameObject coin = Place(Pick, 1, new Vector3(0, 1, 5));
        Engine.Run(1f);
        Assert.Equal(1f, DynamicData.RunScore - DynamicData.RunDistance, 3);
        Assert.True(Coins() == 1 && !coin.activeSelf);
        Engine.Run(0.5f);
        Assert.Equal(1, Coins());
    }

    [Fact]
    public void PickupGroup_OnePerFrameHideAndElectricSlot()
    {
        TestScene.Player();
        SpawnManager sm = SpawnManager.Instance;
        sm.pickups = new[] { Spawn(1, PickUpType.COIN_MOVE, 1), Spawn(7, PickUpType.ELECTRIC, 2) };
        GameObject g = new GameObject("Group");
        g.transform.position = new Vector3(8, 0, 40);
        PickupSpawnGroup group = g.AddComponent<PickupSpawnGroup>();
        group.position = new[] { new Vector3(0, 1, 0), new Vector3(0, 1, 3), new Vector3(0, 1, 6) };
        // ShowPickup adds one child per frame, so before the nth step there are n children. Each
        // sits at the group's position plus its offset, for example (8,0,40)+(0,1,3)=(8,1,43).
        group.ShowPickup();
        for (int n = 1; n <= 3; n++) { Assert.Equal(n, g.transform.childCount); Engine.Step(); }
        Assert.Equal(new Vector3(8, 1, 43), group.pickupArr[1].transform.position);
        GameObject first = group.pickupArr[0];
        // HidePickup empties the slot and hands the object back to the SpawnManager as an inactive
        // child.
        for (int i = 0; i < 3; i++) group.HidePickup(i);
        Assert.True(group.pickupArr[0] == null && first.transform.parent == sm.transform && !first.activeSelf);

        // level mode: one slot holds the electric item, stored by id
        LevelMode();
        g.AddComponent<ElectricManager>().electricItemIds = new[] { 7 };
        // A drop rate of 1 puts the electric item in exactly one slot. With the group moved to z
        // 30 in lane 0, the player takes all three: that item's count of 2 is stored under
        // PickUp_ELECTRIC_7, and the other two slots give 2 coins.
        ElectricManager.instance.dropRate = 1f;
        g.transform.position = new Vector3(0, 0, 30);
        group.ShowPickup();
        Engine.Run(0.1f);
        Assert.Single(Array.FindAll(group.pickupArr, o => o.GetComponent<PickupSpawn>().spawnID == 7));
        Engine.Run(2.5f);
        Assert.Equal(2, PlayerPrefs.GetInt("PickUp_ELECTRIC_7"));
        Assert.Equal(2, Coins());
    }

    [Fact]
    public void Props_MagnetShieldPetSkillItemFlyer()
    {
        PlayerControl p = TestScene.Player();
        // propTimeAdd 0.2 stretches prop durations by 20%, so the shield's 5 s becomes 6.
        p.playerAttribute.propTimeAdd = 0.2f;
        SkillControl sc = p.GetComponent<SkillControl>();
        sc.ShieldPrefab = new GameObject("Shield");
        // Resources.Register supplies the model loaded from Players/Pets/Pet_3. The rainbow road
        // is what stays active during the flight.
        Resources.Register("Players/Pets/Pet_3", Prefab("Pet_3", typeof(PetModelController)));
        GameObject road = Prefab("RainbowRoad");
        new GameObject("Rainbow").AddComponent<RainbowManger>().rainbowRoad = road;
        Camera.main.gameObject.AddComponent<CameraEffects>();
        int propEvt = 0;
        GameEventDispatcher.addListener(PickUpPropEvent.Name, (s, e) => propEvt = ((PickUpPropEvent)e).propType);
        SpawnManager.Instance.props = new[] { Spawn(1, PropSpawnType.Magnet, 0), Spawn(2, PropSpawnType.Shield, 5),
            Spawn(3, PropSpawnType.PetItem, 3), Spawn(4, PropSpawnType.SkillItem, 0), Spawn(5, PropSpawnType.Flyer, 4) };
        SpawnManager.Instance.pickups = new[] { Spawn(1, PickUpType.COIN_MOVE, 1) };
        GameObject magnet = Place(SpawnType.道具, 1, new Vector3(0, 1, 4));
        // Props sit 4 apart from z 4 to z 20 in the player's lane, so at about 20 per second they
        // are taken in id order: magnet, shield, pet item, skill item, flyer.
        for (int i = 2; i < 6; i++) Place(SpawnType.道具, i, new Vector3(0, 1, 4 * i));
        // The coin at x 5, z 12 is outside the lane but is pulled in by the magnet. The one at z
        // 80 is still far ahead at the check.
        GameObject near = Place(Pick, 1, new Vector3(5, 1, 12)), far = Place(Pick, 1, new Vector3(5, 1, 80));
        Engine.Run(0.3f);
        Assert.True(p.character.isMagnet);
        Assert.Equal(12f, sc.magnetDuration, 3); // default 10 s * (1 + 0.2)
        Assert.False(magnet.activeSelf);
        Engine.Run(0.3f);
        Assert.True(p.character.isShield && sc.shieldDuration > 5.99f);
        Assert.True(Coins() == 1 && !near.activeSelf && far.activeSelf); // pulled in by the magnet, untouched
        Engine.Run(0.6f);
        // The pet item sets the current pet index to 2 and gives the player a pet, and the last
        // prop event carries type 4.
        Assert.True(GameDataManager.getCurrentPetIndex() == 2 && p.playerContainer.isHavePet && propEvt == 4);
        Assert.True(p.character.isFly && p.character.isInvicinble && road.activeSelf);
        // Six seconds later the flight, the shield and the rainbow road have all ended.
        Engine.Run(6f);
        Assert.False(p.character.isFly || road.activeSelf || p.character.isShield);
    }

    [Fact]
    public void PetSkills_ShowThenSkillAndTimers()
    {
        PlayerControl p = TestScene.Player();
        SkillControl sc = p.GetComponent<SkillControl>();
        sc.MagnetEffectPrefab = new GameObject("MagnetFx");
        // A skill first pauses the game for its show. The effect starts only when the model
        // receives onSkillStartAniOver, and the magnet then lasts its 3 s duration.
        Use(SkillType.MAGNET, 3); // skills are on after the intro
        Assert.Equal(GameState.Pause, Master.GameState);
        Engine.Run(5f);
        p.playerModelCtrl.gameObject.SendMessage("onSkillStartAniOver"); // the show's animation event, on the model
        Engine.Step();
        Assert.True(p.character.isMagnet && Master.GameState == GameState.Running);
        Engine.Run(3.1f);
        Assert.False(p.character.isMagnet);

        // obstacles ahead turn into coins in place and leave the road; the boat collects them
        SpawnManager.Instance.pickups = new[] { Spawn(1, PickUpType.COIN_MOVE, 1) };
        // rock builds an obstacle whose collider is on a child. own puts the collider on the
        // obstacle object itself, so both layouts are exercised.
        Func<float, GameObject> rock = dz =>
        {
            GameObject r = new GameObject("Rock");
            r.transform.position = p.trans.position + new Vector3(0, 1, dz);
            TestScene.Box("Body", r.transform.position, Vector3.one, true, "Obstacle").transform.parent = r.transform;
            r.AddComponent<ObstacleComponent>();
            return r;
        };
        GameObject ahead = rock(30), behind = rock(-10);
        GameObject own = TestScene.Box("Rock", p.trans.position + new Vector3(0, 1, 20), Vector3.one, true, "Obstacle"); // the collider on the rock itself
        own.AddComponent<ObstacleComponent>();
        // OBSTACLE_TO_GOLD removes the two obstacles ahead and leaves the one 10 behind. No coin
        // is counted at once; the two coins left in their place are collected within 2 s as the
        // player runs over them.
        Use(SkillType.OBSTACLE_TO_GOLD, 0);
        p.playerModelCtrl.gameObject.SendMessage("onSkillStartAniOver");
        Engine.Step();
        Assert.True(!ahead.activeSelf && !own.activeSelf && behind.activeSelf && Coins() == 0);
        Engine.Run(2f);
        Assert.Equal(2, Coins());

        // cleaning obstacles plays the CG through SkillManager, then spawns the cleaner
        sc.CleanObstaclePrefab = new GameObject("Cleaner");
        sc.skillShowCamera = Prefab("SkillCam");
        // CLEANOBSTACLE shows the skill camera right away and hides it within 2 s. By then a clone
        // of CleanObstaclePrefab exists in the scene.
        Use(SkillType.CLEANOBSTACLE, 0);
        Assert.True(sc.skillShowCamera.activeSelf);
        Engine.Run(2f);
        Assert.False(sc.skillShowCamera.activeSelf);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType(typeof(Transform)), t => t.name == "Cleaner(Clone)");

        // the driver ride starts at once and ends after its duration
        GameObject driver = Prefab("Driver_2");
        driver.AddComponent<DriverModelController>().playerDriverBoneTrans = driver.transform;
        Resources.Register("Players/Driver/Driver_2", driver);
        Transform pet = p.playerContainer.PetContainer.transform;
        Vector3 petAt = pet.localPosition;
        // RIDE_DRIVER doesn't pause the game. A second use while riding doesn't lift the pet
        // container again, so it sits one unit up, and after 2.1 s the ride ends and it drops
        // back.
        Use(SkillType.RIDE_DRIVER, 2);
        Use(SkillType.RIDE_DRIVER, 2); // again while riding
        Assert.True(p.character.isRide && p.playerContainer.isDriver && Master.GameState == GameState.Running);
        Assert.Equal(petAt + Vector3.up, pet.localPosition); // lifted once
        Engine.Run(2.1f);
        Assert.False(p.character.isRide || p.playerContainer.isDriver);
        Assert.Equal(petAt, pet.localPosition);
    }

    [Fact]
    public void RolesAndStore_ParseShippedData()
    {
        TestScene.Reset();
        // Parses the data files after a reset: roles with ids 1, 2 and 3, and a first store item
        // HUASHENGGAO whose price is the string "500".
        List<RoleModel> roles = new ParserUtil().parserRoles();
        Assert.Equal(new[] { 1, 2, 3 }, roles.ConvertAll(r => r.ID));
        StoreItemModel item = new ParserUtil().parserStoreItems()[0];
        Assert.Equal((int)ItemID.HUASHENGGAO, item.ID);
        Assert.Equal("500", item.price);
    }

    [Fact]
    public void RoleStats_InitCritsAndFreeRevive()
    {
        PlayerAttribute a = TestScene.Player().playerAttribute;
        // With no role stored, index 0 grants no free revive.
        Assert.False(RoleManager.instance.PlayerResurrectAdd(0));
        PlayerPrefs.SetInt("CurrentRole", 2);
        a.Init();
        // Role 2 gives attack 15, crit rate 0.25, crit damage ×2 and prop time +0.1.
        Assert.Equal(new[] { 15f, 0.25f, 2f, 0.1f }, new[] { a.attackForce, a.criticalRate, a.criticalDamage, a.propTimeAdd });
        int crits = 0;
        bool crit = false;
        // Every one of 400 rolls must be 15, or 30 on a crit. The crit count of 60–140 brackets
        // the expected 100.
        for (int i = 0; i < 400; i++, crits += crit ? 1 : 0)
            Assert.Equal(15f, a.GetAttackDamage(ref crit) / (crit ? 2f : 1f));
        Assert.InRange(crits, 60, 140); // 25%
        // After CurrentRole 2 is stored, getCurrentRoleId reports 3. The free revive holds for
        // index 0 but not for 1.
        Assert.Equal(3, GameDataManager.getCurrentRoleId());
        Assert.True(RoleManager.instance.PlayerResurrectAdd(0) && !RoleManager.instance.PlayerResurrectAdd(1));
    }

    [Fact]
    public void PlayerFlags_InitCoinsCostItemsNewbieAndDoubleCoin()
    {
        TestScene.Reset();
        PlayerFlags f = Prefab("Flags", typeof(ItemManager), typeof(PlayerFlags)).GetComponent<PlayerFlags>();
        f.gameObject.SetActive(true);
        // After a reset, Init leaves double coin off and marks a newbie.
        f.Init();
        Assert.False(f.isDoubleCoin || !f.isNewbie());
        f.singleRoundCoin = 50;
        f.AddCostItem(ItemID.HUASHENGGAO, 2);
        // Cost items add up per entry, 2 then 3 giving 5, and singleRoundCoin is left unchanged.
        f.AddCostItem(1, 3);
        Assert.Equal(50, f.singleRoundCoin);
        Assert.Equal(5, f.costItems[1].Count);
        f.PlayGameNum = 3;
        PlayerPrefs.SetInt("Item_1", 1); // bought through the store
        // A second Init after three games, with Item_1 bought, turns double coin on, ends newbie
        // status and clears the round coins and cost items.
        f.Init();
        Assert.True(f.isDoubleCoin && !f.isNewbie() && f.singleRoundCoin == 0 && f.costItems.Count == 0);
    }

    [Fact]
    public void OtherPickups_BounceSpinPowerUp()
    {
        PlayerControl p = TestScene.Player();
        // In defense mode the player stands still. The award template gets MoveToTarget and is
        // parked 100 below.
        Master.gameMode = GameMode.Defense; // the boat stands at its tower
        MonsterManager mm = SpawnManager.Instance.gameObject.AddComponent<MonsterManager>();
        GameObject prefab = Spawn(1, PickUpType.COIN_MOVE, 1).gameObject;
        prefab.AddComponent<MoveToTarget>();
        prefab.transform.position = Vector3.down * 100;
        prefab.SetActive(true);
        mm.awards = new[] { prefab }; mm.awardRate = 1.01f;
        GameObject monster = new GameObject("Monster");
        monster.transform.position = p.trans.position + new Vector3(0, 0, 50);
        TestScene.Box("Body", monster.transform.position, Vector3.one, true, "Obstacle").transform.parent = monster.transform;
        monster.AddComponent<MonsterControl>();
        p.attackCtrl.UseSuperBomb(); // the bomb button; kills at 0.5 s
        Engine.Run(1f);
        // A second after the bomb, the dropped award clone has its collider off and is about 15
        // up. Within 0.6 s more it has been collected and deactivated.
        Transform award = Array.Find(UnityEngine.Object.FindObjectsOfType(typeof(Transform)), t => t.name == "Spawn1(Clone)") as Transform;
        Assert.False(award.collider.enabled);
        Assert.InRange(award.position.y, 14f, 16f);
        Engine.Run(0.6f);
        Assert.True(Coins() == 1 && !award.gameObject.activeSelf);
        Engine.Run(4f); // MoveToTarget destroys the pooled award at 3 s; the next spawn drops it from the pool
        SpawnManager.Instance.pickups = new[] { prefab.GetComponent<SpawnBase>() };
        Assert.True(!award && Place(Pick, 1, Vector3.down * 100));
        // The private pool list is read by reflection, and every entry must still be a live Unity
        // object.
        Assert.True(((List<GameObject>)typeof(SpawnManager).GetField("pool", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(SpawnManager.Instance)).TrueForAll(g => g));

        GoldRot gold = new GameObject("Gold").AddComponent<GoldRot>();
        for (int i = 0; i < 2; i++) // 400°/s, then stopped off-screen
        {
            Engine.Run(0.25f);
            // 0.25 s at 400°/s is 100°. The second pass still reads about 100, so after
            // OnBecameInvisible the rotation no longer advances.
            Assert.InRange(gold.transform.localEulerAngles.y, 95f, 105f);
            gold.SendMessage("OnBecameInvisible");
        }

        // The power-up sits at the player's own z, and within half a second it has been taken and
        // deactivated.
        GameObject power = TestScene.Box("PowerUp", new Vector3(0, 1, p.trans.position.z), Vector3.one, true); // at the standing boat
        power.AddComponent<PowerUp>();
        Engine.Run(0.5f);
        Assert.False(power.activeSelf);
    }

    [Fact]
    public void LevelEditing_SerializeDeserializeInfoAndProp()
    {
        TestScene.Reset();
        new GameObject("Pool").AddComponent<SpawnManager>().pickups = new[] { Spawn(1, PickUpType.COIN_MOVE, 1) };
        PickupSpawnGroup manual = new GameObject("Manual").AddComponent<PickupSpawnGroup>();
        Transform g = manual.transform;
        manual.spawnGroupType = SpawnGroupType.手动;
        for (int i = 0; i < 2; i++) new GameObject("c").transform.parent = g;
        g.GetChild(1).localPosition = Vector3.one;
        // A 手动 group serializes its children's local positions into position and removes the
        // children; Deserialize rebuilds them at the same offsets.
        manual.Serialize();
        Assert.Equal(new[] { Vector3.zero, Vector3.one }, manual.position);
        Assert.Equal(0, g.childCount);
        manual.Deserialize();
        Assert.Equal(Vector3.one, g.GetChild(1).localPosition);

        PickupSpawnGroup spline = new GameObject("Spline").AddComponent<PickupSpawnGroup>();
        SpawnCreater creater = spline.gameObject.AddComponent<SpawnCreater>();
        Vector3[] points = { Vector3.zero, new Vector3(0, 0, 6), new Vector3(0, 0, 12) };
        foreach (Vector3 v in points) { Transform t = new GameObject("point").transform; t.parent = creater.transform; t.localPosition = v; }
        // With a SpawnCreater, Serialize copies the three point positions into splinePointsPos and
        // spreads 5 positions along them. GetInfo reports the same points.
        spline.Serialize();
        Assert.Equal(points, creater.splinePointsPos);
        Assert.Equal(5, spline.position.Length);
        Assert.Equal(points, spline.GetInfo().splinePointsPos);

        PropSpawn prop = (PropSpawn)Spawn(1, PropSpawnType.Magnet, 7), copy = (PropSpawn)Spawn(1, PropSpawnType.Magnet, 0);
        prop.transform.localPosition = Vector3.one;
        // Feeding one PropSpawn's Serialize output to another's DeSerialize copies the local
        // position and the duration of 7.
        copy.DeSerialize(prop.Serialize());
        Assert.Equal(Vector3.one, copy.transform.localPosition);
        Assert.Equal(7f, copy.duration);
    }

    [Fact]
    public void UnsetDataKeysDefaults()
    {
        TestScene.Reset();
        // After a reset every G_DataType reads 0, except the three pet keys, which read −1.
        foreach (G_DataType k in Enum.GetValues(typeof(G_DataType)))
        {
            bool pet = k == G_DataType.BingPet || k == G_DataType.Data_Current_Pet || k == G_DataType.InGamePet;
            Assert.Equal(pet ? -1 : 0, GameDataManager.getVali(k));
        }
        Assert.Equal(-1, GameDataManager.getCurrentPetIndex());
    }

    [Fact]
    public void PoolReusesAndCleanReturnsActive()
    {
        TestScene.Player();
        SpawnManager sm = SpawnManager.Instance;
        sm.pickups = new[] { Spawn(1, PickUpType.COIN_MOVE, 1), Spawn(2, PickUpType.COIN_MOVE, 50) };
        // An unknown id gives null, and a new object comes back inactive.
        Assert.Null(sm.GetSpawnObject(Pick, 9));
        Assert.False(sm.GetSpawnObject(Pick, 2).activeSelf);
        GameObject a = Place(Pick, 1, new Vector3(20, 1, 3));
        // Pooling keeps the object's position. The next request for id 1 reuses it, while id 2
        // gets a different object.
        sm.AddObjectToPool(a);
        Assert.Equal(new Vector3(20, 1, 3), a.transform.position);
        Assert.NotSame(a, sm.GetSpawnObject(Pick, 2));
        Assert.Same(a, Place(Pick, 1, new Vector3(20, 1, 9)));
        sm.AddObjectToPool(new GameObject("Bullet")); // no SpawnBase
        // Clean runs even with a pooled object that has no SpawnBase. It deactivates the active
        // coin, which is then handed out again.
        sm.Clean();
        Assert.False(a.activeSelf);
        Assert.Same(a, sm.GetSpawnObject(Pick, 1));
    }

    [Fact]
    public void ParserFailures()
    {
        TestScene.Reset();
        string row = "<i name='' price='' skill='' description='' attr1='' attr2='' attr3='' attr4='' ";
        // Each call registers a new data/roles asset wrapping the given rows. A row with id 4 and
        // empty attributes yields one role, no rows yield none, and a non-numeric id throws
        // FormatException.
        Func<string, List<RoleModel>> parse = items =>
        {
            Resources.Register("data/roles", new TextAsset("<itemslist><items>" + items + "</items></itemslist>"));
            return new ParserUtil().parserRoles();
        };
        Assert.Single(parse(row + "id='4' attr5=''/>"));
        Assert.Empty(parse(""));
        Assert.Throws<FormatException>(() => parse(row + "id='x' attr5=''/>"));
    }
}
