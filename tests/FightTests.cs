// The fight (jobs 24-28, 31, 33, 34): moving, attacks and skills, buffs and potions, monster and pet AI,
// drops, death and revival, switching roles and levelling up, in stage 2101 entered from the town.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class FightTests : GameTest
{
    MonsterState[] Monsters => ActorManager.allActorScript.Values.OfType<MonsterState>().ToArray();
    /// <summary>
    /// First throws if there is no MonsterState at all. Dead monsters still count, as the
    /// experience test shows.
    /// </summary>
    MonsterState Nearest => Monsters.OrderBy(m => Vector3.Distance(m.Transform.position, Me.Transform.position)).First();

    // From the town through the stage map into stage 1-1 (2101), past its ready sign, which closes itself.
    void StartFight(string roles = "101,1,0", string props = "20001,3,3,1", System.Action inTown = null)
    {
        StartInTown(roles, props);
        inTown?.Invoke();
        OpenMap();
        host.Click(320, 360);   // stage 1-1
        EnterStage(2101);
        // Wait for the sign to open before waiting for it to close; the second wait alone would
        // pass at once.
        RunUntil(() => Control.guiManager.IsHaveOpenGUI());
        RunUntil(() => !Control.guiManager.IsHaveOpenGUI());
    }

    // The damage numbers (red, yellow for a critical hit) drawn in the last frame: digits of one colour, size and height.
    int[] DrawnNumbers() => GUIRecorder.Records.Where(r => r.Texture != null && (r.Texture.StartsWith("shuzi_hong_") || r.Texture.StartsWith("shuzi_huang_")))
        .GroupBy(r => (r.Rect.y, r.Rect.width, r.Texture.Remove(r.Texture.LastIndexOf('_'))))
        .Select(g => int.Parse(string.Concat(g.OrderBy(r => r.Rect.x).Select(r => r.Texture.Substring(r.Texture.LastIndexOf('_') + 1))))).ToArray();

    // Taps a HUD button, again every 10 frames as long as it doesn't take (as while the role reels from a blow).
    void TapUntil(float x, float y, Func<bool> done)
    {
        // This runs for at most 60 frames, tapping every 10 frames and holding each tap for one
        // frame. The assert fails if done is still false after that.
        for (int i = 0; i < 60 && !done(); i++)
        {
            if (i % 10 == 0) EngineLoop.TouchBegin(0, x, y);
            host.Frames(1);
            if (i % 10 == 0) EngineLoop.TouchEnd(0);
        }
        Assert.True(done());
    }

    // Taps the attack button until the nearest monster dies.
    void KillNearest()
    {
        // Waits up to 300 frames for a monster within 2.5 m, then taps at most 40 times, 18 frames
        // apart.
        RunUntil(() => Vector3.Distance(Nearest.Transform.position, Me.Transform.position) < 2.5f, 300);
        MonsterState target = Nearest;
        for (int i = 0; i < 40 && !target.IsDead; i++)
        {
            host.Touch(1180, 620);
            host.Frames(18);
        }
        Assert.True(target.IsDead);
    }

    [Fact]
    public void JoystickMovesThePlayerAndTheCameraFollowsButNotWhenRooted()
    {
        StartFight(inTown: () => { Stick(0, 100, 10); Assert.False(Control.guiManager.IsHaveOpenGUI()); });  // let go over 药店
        Vector3 start = Me.Transform.position, camera = Camera.main.transform.position;
        Stick(0, -100, 20);
        Vector3 moved = Me.Transform.position - start;
        Assert.True(moved.z > 2 && Mathf.Abs(moved.x) < 0.1f);
        // The camera moves as far in z as the player does, to one decimal place.
        Assert.Equal(camera.z + moved.z, Camera.main.transform.position.z, 1);
        start = Me.Transform.position;
        Stick(100, 0, 10);
        Assert.True(Me.Transform.position.x - start.x > 1);

        Me.SetMechanic(true, Mechanic.MECHANIC_DINGSHEN);
        start = Me.Transform.position;
        Stick(0, -100, 20);
        // Assert.Equal goes through Equals, which compares exactly, unlike the approximate == of
        // Vector3, so a rooted player may not move at all.
        Assert.Equal(start, Me.Transform.position);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AClickOnTheGroundWalksThePlayerThereButNotOnAHudButtonOrWhenRooted()
    {
        PlayerPrefs.SetString("pet_state", "701,1,0,1");
        StartFight();
        host.Click(800, 600);  // the ground 4 m to the right
        RunUntil(() => Me.Transform.position.x > 3.9f, 60);
        Vector3 at = Me.Transform.position;
        host.Click(176, 264);  // the pet's 勇敢/胆小 label on the HUD
        host.Frames(10);
        // The tap on the label switched the pet to 胆小 (AI type 0) and must not have walked the
        // player.
        Assert.Equal(0, PetGUI.allPet.Single(p => p.iGuid == 701).bCurrAiType);
        Assert.True(Vector3.Distance(at, Me.Transform.position) < 0.01f);
        Me.SetMechanic(true, Mechanic.MECHANIC_DINGSHEN);
        host.Click(500, 650);
        host.Frames(10);
        Assert.True(Vector3.Distance(at, Me.Transform.position) < 0.01f);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void IceRootsTheMonsterItHitsUntilItThaws()
    {
        PlayerPrefs.SetString("skill_state", "101005,0,0,101");   // 冰封 learned
        StartFight();
        Stick(0, -100, 35);
        RunUntil(() => Vector3.Distance(Nearest.Transform.position, Me.Transform.position) < 2.5f, 300);
        MonsterState frozen = null;
        TapUntil(1220, 320, () => (frozen = Monsters.FirstOrDefault(m => m.CurMechanic == Mechanic.MECHANIC_DINGSHEN)) != null);
        // The monster's place is taken only once it has left EHit.
        RunUntil(() => frozen.CurrState != EStatus.EHit, 30);
        Vector3 at = frozen.Transform.position;
        Stick(0, 100, 25);                     // the player walks away; the frozen 山妖 stays
        // This is an exact comparison through Equals.
        Assert.Equal(at, frozen.Transform.position);
        // != is approximate, so the monster must move more than about 1e-5, the root of 1e-10.
        RunUntil(() => frozen.Transform.position != at, 120);   // thawed, it follows
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AttackAndSkillButtonsHitTheMonsterAndCoolDown()
    {
        StartFight();
        Stick(0, -100, 35);
        RunUntil(() => Vector3.Distance(Nearest.Transform.position, Me.Transform.position) < 2);
        TapUntil(1180, 620, () => Me.current_animation == "attack01");  // after a dash (paobu2) if the monster stepped back
        MonsterState[] monsters = Monsters;
        int[] hp = monsters.Select(m => m.CurrHp).ToArray();
        int damage = 0;  // what the first blow takes, from one frame to the next
        // The largest HP drop of any monster within one frame is taken as the first blow.
        RunUntil(() => { for (int i = 0; i < hp.Length; i++) { damage = Math.Max(damage, hp[i] - monsters[i].CurrHp); hp[i] = monsters[i].CurrHp; } return damage > 0; }, 20);
        Assert.InRange(damage, 47, 95);
        Assert.Contains(DrawnNumbers(), n => n == damage || n == damage - 1);  // the number drops the fraction, the HP rounds it

        // 火焰斩 (slot 1, 5 s cool-down) strikes a circle of 3 m: both monsters beside the player
        RunUntil(() => Me.CurrState != EStatus.EAttack && Monsters.All(m => Vector3.Distance(m.Transform.position, Me.Transform.position) < 2.5f), 120);
        int[] before = Monsters.Select(m => m.CurrHp).ToArray();
        TapUntil(1015, 645, () => Me.CurrState == EStatus.EAttack);
        RunUntil(() => Monsters.Select(m => m.CurrHp).Zip(before, (now, was) => now < was).All(hit => hit), 15);
        Assert.All(Monsters.Select(m => m.CurrHp).Zip(before, (now, was) => was - now), hurt => Assert.InRange(hurt, 52, 96));  // 47.5 × (1 + the skill range 0.1-0.3, crit 0.5-1)
        host.Frames(15);
        RunUntil(() => DrawnTexture("zd_lianji_di"), 20);  // the combo counter, once it has slid in from the right
        Func<string> icon = () => GUIRecorder.Records.Last(r => r.Rect == new Rect(970, 600, 90, 90) && r.Texture != "zd_jineng_kuang").Texture;
        // While 火焰斩 cools down, its slot draws an empty texture; the slot's frame texture is
        // skipped.
        Assert.Equal("", icon());
        RunUntil(() => Me.CurrState != EStatus.EAttack, 60);
        host.Touch(1015, 645);
        // A tap during the cool-down starts no attack.
        Assert.NotEqual(EStatus.EAttack, Me.CurrState);
        host.Frames(150);
        Assert.Equal("jn_huoyan", icon());
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AKilledMonsterDropsGoldAndItemsThatFlyToThePlayer()
    {
        StartFight();
        PlayerManager.currRecord.ModifyAuxiliary(EAuxiliary.ExtraDropPro, 1f);  // a double-drop bonus: the 50% drops are sure
        int gold = PlayerManager.currRecord.iGold, potions = PropsManager.HP_BUFF.iCurStack;
        Stick(0, -100, 35);
        KillNearest();
        RunUntil(() => UnityEngine.Object.FindObjectOfType(typeof(DropState)) != null, 30);
        DropState drop = (DropState)UnityEngine.Object.FindObjectOfType(typeof(DropState));
        Vector3 last = drop.transform.position;
        // A destroyed drop tests false, which ends the wait and keeps its last place.
        RunUntil(() => { if (!drop) return true; last = drop.transform.position; return false; }, 300);  // in 5 s at most
        Assert.True(Vector3.Distance(last, Me.Transform.position + Vector3.up) < 1);
        RunUntil(() => UnityEngine.Object.FindObjectOfType(typeof(DropState)) == null, 300);
        Assert.True(PlayerManager.currRecord.iGold >= gold + 80);  // 30 from the 山妖, 50 from its gold event
        Assert.True(PropsManager.HP_BUFF.iCurStack > potions);
        Assert.Empty(EngineLoop.Errors);

        int cells = PackageManager.iCurPackageCount;
        Assert.Null(PropsManager.CreateProps(29999, 1, 0, false));  // what a pick-up of an unknown item does
        host.Frames(2);
        Assert.True(DrawnLike("物品模版丢失"));
        Assert.Equal(cells, PackageManager.iCurPackageCount);
    }

    [Fact]
    public void BurningHurtsOverTimeAndPotionsHealUpToThreeTimesAStage()
    {
        // Five potions: three uses bring the count from 5 to 2, and the fourth use is refused.
        StartFight(props: "20001,5,5,1");
        Func<string> potions = () => GUIRecorder.Records.Last(r => r.Rect == new Rect(900, 680, 50, 26)).Text;
        // At full HP a potion is refused and the count stays at 5.
        host.Touch(900, 660);
        Assert.True(DrawnLike("当前生命值为最大值!"));
        Assert.Equal("5", potions());

        // 火焰斩 sets the monsters burning: 10 a second (20% of the attack) after the hit
        Stick(0, -100, 35);
        RunUntil(() => Vector3.Distance(Nearest.Transform.position, Me.Transform.position) < 2.5f, 300);
        MonsterState burning = Nearest;
        TapUntil(1015, 645, () => Control.bufferManager.GetBuffers(burning.ActorId) != null);
        int hp = burning.CurrHp;
        host.Frames(50);
        Assert.InRange(hp - burning.CurrHp, 17, 20);

        for (int left = 4; left >= 2; left--)
        {
            // HP must first be 150 below the top, so a full 30% heal of 500 fits under the
            // maximum.
            RunUntil(() => Me.CurrHp < Me.MaxHp - 150, 900);
            hp = Me.CurrHp;
            EngineLoop.TouchBegin(0, 900, 660);
            host.Frames(1);
            Assert.InRange(Me.CurrHp - hp, 120, 160);  // 30% of 500 (give or take a blow or a regeneration tick in that frame)
            EngineLoop.TouchEnd(0);
            host.Frames(1);
            Assert.Equal(left.ToString(), potions());
        }
        RunUntil(() => Me.CurrHp < Me.MaxHp, 900);
        host.Touch(900, 660);
        Assert.True(DrawnLike("该副本血药使用次数已用完"));
        Assert.Equal("2", potions());
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void MonstersWanderPursueAndAttackAndTheBravePetFollowsAndFights()
    {
        PlayerPrefs.SetString("pet_state", "701,1,0,1");
        StartFight();
        PartnerState pet = PlayerManager.partners.Single();
        MonsterState monster = Monsters.First();
        Vector3 born = monster.Transform.position;
        RunUntil(() => Vector3.Distance(born, monster.Transform.position) > 1, 300);  // alone, it wanders about
        Assert.InRange(Vector3.Distance(born, monster.Transform.position), 1, 4);
        Assert.Equal(500, Me.CurrHp);
        Func<float> hpBar = () => GUIRecorder.Records.Last(r => r.Texture == "zd_xuetiao").Rect.width;
        // At full HP the bar is 260 wide, and it shrinks in proportion; for example, 400 HP gives
        // 208.
        Assert.Equal(260, hpBar());

        Stick(100, 0, 30);  // away to the right: the pet follows
        RunUntil(() => Vector3.Distance(pet.Transform.position, Me.Transform.position) < 3, 150);

        Stick(-60, -100, 35);  // towards the monsters: they come and strike, the pet fights them
        RunUntil(() => Me.CurrHp < 500, 600);
        Assert.Equal(260f * Me.CurrHp / 500, hpBar(), 1);  // the HP bar shrinks
        RunUntil(() => Monsters.Any(m => m.CurrHp < m.MaxHp), 600);

        Func<string> ai = () => GUIRecorder.Records.Last(r => r.Rect == new Rect(140, 250, 72, 28) && r.Kind == "Label").Text;
        Assert.Equal("勇敢", ai());
        host.Click(176, 264);
        Assert.Equal("胆小", ai());
        Assert.Equal(0, PetGUI.allPet.Single(p => p.iGuid == 701).bCurrAiType);
        host.Click(176, 264);
        Assert.Equal("勇敢", ai());
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void KillsGiveExperienceThatRaisesTheLevelAndIsSaved()
    {
        // Experience: 90 + 20 per kill − 100 for level 2 leaves 10 after one kill or 30 after two.
        // The next level needs 300.
        StartFight("101,1,90");
        Stick(0, -100, 35);
        KillNearest();
        int kills = 2 - Monsters.Count(m => !m.IsDead);  // the sweep may take both 山妖 (20 experience each)
        Player role = PlayerManager.CurrControlPlayer;
        Assert.Equal(2, role.Level);
        Assert.Equal(90 + 20 * kills - 100, role.iCurExperience);
        Assert.Equal(300, role.iUpdateExperience);
        Assert.Equal(600, role.iMaxHP);
        host.Frames(1);
        Assert.True(Drawn("Lv.<color=#805624ff>2</color>"));
        Assert.DoesNotContain(GUIRecorder.Records, r => r.Text != null && r.Text.StartsWith(">"));
        Assert.True(Drawn("获得经验20"));
        EngineLoop.Pause(true);
        Assert.Equal("101,2," + role.iCurExperience, PlayerPrefs.GetString("playerattr_state"));

        int exp = role.iCurExperience;
        // Zero and negative gains change nothing.
        Control.playerManager.ModifyExp(0);
        Control.playerManager.ModifyExp(-50);
        Assert.Equal(exp, role.iCurExperience);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TheRoleButtonHandsControlToTheOtherOwnedRoleInPlace()
    {
        StartFight("101,1,0|102,1,0");
        Stick(0, -100, 10);
        host.Frames(10);
        PlayerState first = Me;
        Vector3 at = Me.Transform.position;
        // The switch is immediate: the new role stands where the first one stood, and the first is
        // hidden.
        host.Click(68, 208);
        Assert.Equal(102, PlayerManager.CurrControlPlayer.iActorId);
        Assert.Equal(at, Me.Transform.position);
        Assert.False(first.gameObject.activeSelf);
        host.Frames(1);
        Assert.True(DrawnTexture("tx_zhouyu"));  // the next role's photo is 周瑜's now
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ADeadPetIsRevivedForGold()
    {
        PlayerPrefs.SetString("pet_state", "701,1,0,1");
        StartFight();
        PartnerState pet = PlayerManager.partners.Single();
        Stick(0, -100, 35);
        RunUntil(() => pet.IsDead, 3000);
        host.Frames(1);
        Assert.True(DrawnLike("复活"));
        host.Click(176, 196);  // the pet's head on the HUD
        RunUntil(() => Drawn("确定") && Drawn("花费  500"));
        int gold = PlayerManager.currRecord.iGold;
        host.Press("确定");
        Assert.False(pet.IsDead);
        Assert.Equal(pet.MaxHp, pet.CurrHp);
        // Reviving the pet costs 500 gold and restores its full HP.
        Assert.Equal(gold - 500, PlayerManager.currRecord.iGold);
        Assert.Empty(EngineLoop.Errors);
    }

    // Walks into the monsters and lets them kill the player.
    PlayerState Die()
    {
        PlayerState player = Me;
        Stick(0, -100, 35);
        // Waits up to 6000 frames.
        RunUntil(() => player.IsDead, 6000);
        RunUntil(() => Drawn("超神复活"));
        return player;
    }

    [Fact]
    public void TheDeadPlayerIsRevivedForPayWhileRevivesAreLeft()
    {
        StartFight();
        PlayerState player = Die();
        Assert.True(Drawn("(剩余复活次数:3)") && Drawn("2元 "));
        host.Frames(60);
        Assert.True(player.IsDead);  // the death animation is over: still dead
        host.Click(770, 485);
        RunUntil(() => Drawn("购买失败！"));
        host.Press("确定");
        Assert.True(player.IsDead);
        // Until the pay result is ok, buying the revive fails and the player stays dead.
        AndroidJavaObject.PayResult = "ok";
        host.Click(770, 485);
        RunUntil(() => !player.IsDead);
        Assert.Equal(player.MaxHp, player.CurrHp);
        // One of the three revives is spent.
        Assert.Equal(2, ReliveGUI.ReliveNum);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void WithNoRevivesLeftTheDeadPlayerStaysDeadAndTheFightFails()
    {
        StartFight();
        ReliveGUI.ReliveNum = 0;  // three revives spent in this stage
        PlayerState player = Die();
        Assert.True(Drawn("(本次副本复活次数已使用完毕)"));
        host.Click(770, 485);  // the grey 超神复活
        host.Frames(5);
        Assert.True(player.IsDead && Drawn("超神复活"));
        host.Press("取消");
        RunUntil(() => Drawn("通关失败"), 10);
        Assert.True(DrawnLike("十分可惜"));
        Assert.Contains(GUIRecorder.Records, r => r.Texture == "sb_di" && Mathf.Abs(r.Rect.x + r.Rect.width / 2 - 640) < 3 && Mathf.Abs(r.Rect.y + r.Rect.height / 2 - 360) < 3);  // centred
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ADeadRoleIsLeftForTheLivingOneAndCannotBeTakenBack()
    {
        StartFight("101,1,0|102,1,0");
        PlayerState first = Me;
        Stick(0, -100, 35);
        RunUntil(() => first.IsDead, 6000);
        Vector3 at = first.Transform.position;
        RunUntil(() => Me != first);
        Assert.Equal(102, PlayerManager.CurrControlPlayer.iActorId);
        Assert.Equal(at, Me.Transform.position);
        host.Click(68, 208);  // 周瑜 is dead: the button offers to revive him instead
        RunUntil(() => Drawn("超神复活"));
        Assert.Equal(102, PlayerManager.CurrControlPlayer.iActorId);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AnUnownedRoleCanNeitherBeTakenNorRevived()
    {
        StartFight();
        host.Click(68, 208);
        host.Frames(1);
        Assert.True(DrawnLike("通关1-2后才开启该功能"));
        Assert.Equal(101, PlayerManager.CurrControlPlayer.iActorId);
        Control.guiManager.OpenGUI(new ReliveGUI(1, true));  // as the role button does for a fallen role
        RunUntil(() => Drawn("超神复活"));
        AndroidJavaObject.PayResult = "ok";
        host.Click(770, 485);
        RunUntil(() => DrawnLike("该角色还未拥有，不能复活"));
        // The refused revive spends none of the three.
        Assert.Equal(3, ReliveGUI.ReliveNum);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AMonsterWithoutItsAiFileStaysIdle()
    {
        System.IO.StringWriter errors = new System.IO.StringWriter();
        System.IO.TextWriter stderr = Console.Error;
        // stderr is captured for the missing-file message and is restored in finally, even if the
        // start throws.
        Console.SetError(errors);
        try { StartFight(inTown: () => System.IO.File.Delete(Resource.S_DIR + "bt/yaoguai.ai")); }
        finally { Console.SetError(stderr); }
        Assert.Contains("yaoguai.ai", errors.ToString());
        Vector3[] places = Monsters.Select(m => m.Transform.position).ToArray();
        Stick(0, -100, 35);
        host.Frames(300);
        // Positions are compared exactly: without the AI file the monsters never move, and the
        // player takes no hit.
        Assert.Equal(places, Monsters.Select(m => m.Transform.position).ToArray());
        Assert.Equal(500, Me.CurrHp);
    }
}
