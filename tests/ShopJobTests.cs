/*
 * Drives the menu's outfit, skills and stunt shops through their buttons and dialogs. It checks
 * money, price texts and the lines Program.Screen prints for worn outfits, skill states and stunt
 * cells, and that choices survive a reload of the menu. Money is seeded through the "money"
 * preference. Dialog waits for a confirmation dialog to appear, answers it and waits for it to
 * close. Drag moves a pointer press from one named object onto another.
 */
using UnityEngine;
using Xunit;

public class ShopJobTests : TestBase
{
    static int Money => GameData.instance.money;

    /// <summary>
    /// Reads the value of a named stat bar in the outfit shop.
    /// </summary>
    static float Bar(string name) => Play.Find(name).GetComponent<OutfitBarPropertyDisplayer>().value;

    static void Dialog(string button)
    {
        // 20 frames before and after the click let the dialog open and close.
        EngineHost.Frames(20);
        Play.Click(button);
        EngineHost.Frames(20);
    }

    [Fact]
    public void OutfitShopBuysAndEquipsItemsThatThePlayerWearsAfterAReload()
    {
        PlayerPrefs.SetInt("money", 1000);
        Play.Load("menu");
        Play.Click("open_outfit");
        EngineHost.Frames(20);
        // Only the first type's items show, and a locked item shows its Buy button.
        Assert.DoesNotContain("Vest", Play.Texts());
        Play.Click("outfit_1");
        // The text is split into lines so "Buy" must be a whole text, not part of a longer one.
        Assert.Contains("Buy", Play.Texts().Split('\n'));
        Assert.Equal("Cap", Play.Text("outfit_name"));
        Assert.Equal("100$", Play.Text("outfit_price"));
        Assert.Equal("0.20", Play.Text("agility"));
        // Selecting Cap dresses the model named OutfitModel in it before it is bought.
        Assert.Contains("worn by OutfitModel: Cap\n", Program.Screen());

        Play.Click("outfit_buy");
        // Declining leaves money and the price as they were.
        Dialog("dialog_no");
        Assert.Equal(1000, Money);
        Assert.Equal("100$", Play.Text("outfit_price"));
        Play.Click("outfit_buy");
        Assert.Equal("Do you want to purchase Cap for 100$ ?", Play.Text("dialog_text"));
        Dialog("dialog_yes");
        Assert.Equal(900, Money);
        Assert.Equal("unlocked", Play.Text("outfit_price"));

        Play.Click("outfit_type_1");
        Play.Click("outfit_101");
        Play.Click("outfit_buy");
        Dialog("dialog_yes");
        // Vest costs 200, taking money from 900 to 700.
        Assert.Equal(700, Money);
        Assert.Equal(1f, Bar("total_agility"));
        // 0.4 / 1.1 is about 0.3636, compared to four decimals.
        Assert.Equal(0.4f / 1.1f, Bar("total_bullet_protection"), 4);

        // Owned items equip on a click, for free.
        Play.Click("outfit_type_0");
        Play.Click("outfit_0");
        // Clicking owned items equips them without charging, so money stays 700.
        Play.Click("outfit_1");
        Assert.Equal(700, Money);
        Play.Click("outfit_close");
        EngineHost.Frames(20);
        Assert.Contains("worn by Player: Cap, Vest\n", Program.Screen());

        Play.Load("menu");
        // A fresh load of the menu still dresses the player in Cap and Vest, so the equipped set
        // is stored.
        Assert.Contains("worn by Player: Cap, Vest\n", Program.Screen());
        Play.Click("open_outfit");
        EngineHost.Frames(20);
        Assert.Equal("Cap", Play.Text("outfit_name"));
        Assert.Equal("unlocked", Play.Text("outfit_price"));
    }

    [Fact]
    public void TooLittleMoneyGetsTheDialogsNotificationUntilOk()
    {
        PlayerPrefs.SetInt("money", 250);
        Play.Load("menu");
        Play.Click("open_outfit");
        EngineHost.Frames(20);
        // outfit_2 costs 300$, more than the 250 held.
        Play.Click("outfit_2");
        Play.Click("outfit_buy");
        EngineHost.Frames(20);
        Assert.Equal("Don't have enough money!", Play.Text("dialog_text"));
        Assert.Contains("OK", Play.Texts().Split('\n'));
        // The notification offers only OK, with no Yes button.
        Assert.Null(Play.Find("dialog_yes"));

        Dialog("dialog_ok");
        Assert.Null(Play.Find("dialog_root"));
        // After OK the dialog is gone, and neither money nor the price has changed.
        Assert.Equal(250, Money);
        Assert.Equal("300$", Play.Text("outfit_price"));
    }

    // How far the player's body flies sideways in half a second after a jump from position aimed up-right.
    static float JumpDistance()
    {
        Transform body = StickmanPlayer.instance.physicsAnimationController.physicsController.physicsLimbs.GetSkeletonLimb("spine0").GetLimbTransform();
        // Aims 10 units right and 10 up of the body. The first 20 frames are skipped before the x
        // distance is measured.
        EngineHost.Press(Camera.main.WorldToScreenPoint(body.position + new Vector3(10f, 10f, 0f)));
        Play.Click("jump");
        EngineHost.Frames(20);
        float x = body.position.x;
        EngineHost.Frames(30);
        return body.position.x - x;
    }

    [Fact]
    public void SkillsMenuUpgradesForMoneyReequipsForFreeAndSetsThePlayersJump()
    {
        PlayerPrefs.SetInt("money", 300);
        Play.Load("menu");
        // Measured with no jump upgrades, as the base for the doubling checked at the end.
        float baseJump = JumpDistance();
        Assert.True(baseJump > 1f);
        Play.Load("menu");
        Play.Click("open_skills");
        EngineHost.Frames(20);
        Assert.Equal("100$", Play.Text("skill_jump_price"));
        Assert.Equal("300$", Play.Text("skills_money"));

        Play.Click("jump_up");
        Assert.Equal(200, Money);
        Assert.Equal("200$", Play.Text("skills_money"));
        // The first upgrade costs 100, leaving 200, and the next level is priced 250.
        Assert.Equal("250$", Play.Text("skill_jump_price"));
        Play.Click("jump_down");
        // Stepping down puts the base level back in use and leaves level 1 owned.
        Assert.Contains("skill_jump: used owned locked locked locked\n", Program.Screen());
        Play.Click("jump_up");
        // Stepping back up to an owned level is free.
        Assert.Equal(200, Money);
        Assert.Contains("skill_jump: used used locked locked locked\n", Program.Screen());
        Play.Click("rotate_up");
        // The first rotate upgrade costs 80, taking money from 200 to 120.
        Assert.Equal(120, Money);
        Assert.Equal("200$", Play.Text("skill_rotate_price"));

        // A new blood level comes through a rewarded ad, for free.
        Play.Click("blood_up");
        EngineHost.Frames(60);
        Assert.Contains("skill_blood: used used locked locked\n", Program.Screen());
        Assert.Equal(120, Money);

        PlayerPrefs.SetInt("money", 2000);
        for (int i = 0; i < 3; i++)
        {
            // Three more steps take jump from its second level to its fifth and last, priced MAX.
            Play.Click("jump_up");
        }
        Assert.Equal("MAX", Play.Text("skill_jump_price"));
        Play.Load("menu");
        // The top jump level must make the same jump fly twice as far as the base, to three
        // decimals.
        Assert.Equal(2f * baseJump, JumpDistance(), 3);
    }

    [Fact]
    public void EscapeClosesTheSkillsMenu()
    {
        Play.Load("menu");
        Play.Click("open_skills");
        EngineHost.Frames(20);
        EngineHost.SetKey(KeyCode.Escape, true);
        // Escape is held for one frame, then 20 frames let the menu close.
        EngineHost.Frames(1);
        EngineHost.SetKey(KeyCode.Escape, false);
        EngineHost.Frames(20);
        Assert.Null(Play.Find("skills"));
    }

    static void Drag(string from, string to)
    {
        GameObject target = Play.Find(to);
        // Presses on the source at the current pointer position, moves over the target and
        // releases there. The 30 frames after that let the dragged item settle.
        EngineHost.Press(Input.mousePosition, Play.Find(from));
        EngineHost.Move(target.transform.position, target);
        EngineHost.Frames(5);
        EngineHost.Release(target);
        EngineHost.Frames(30);
    }

    [Fact]
    public void StuntShopPutsUnlockedStuntsInCellsSellsBlockedCellsAndKeepsThem()
    {
        PlayerPrefs.SetInt("money", 500);
        Play.Load("menu");
        Play.Click("open_stunts");
        EngineHost.Frames(5);
        Drag("stunt_backflip", "cell_0");
        Assert.Contains("cell_0: backflip\n", Program.Screen());
        // The dropped stunt snaps onto the cell, within 1 unit.
        Assert.True(Vector3.Distance(Play.Find("cell_0").transform.position, Play.Find("stunt_backflip").transform.position) < 1f);
        Assert.Equal("Backflip\nFlip backwards in the air", Play.Text("stunt_info"));

        // A locked stunt is refused, and a blocked cell takes nothing until bought.
        Drag("stunt_split", "cell_1");
        Drag("stunt_frontflip", "cell_2");
        Assert.Contains("cell_1: none\n", Program.Screen());
        // stunt_split is locked, so cell 1 stays empty. Cell 2 is blocked, so it refuses
        // frontflip.
        Assert.Contains("cell_2: blocked\n", Program.Screen());
        Play.Click("cell_2");
        Assert.Equal("Do you want to purchase stunt slot #3 for 300$ ?", Play.Text("dialog_text"));
        Dialog("dialog_yes");
        // The slot costs 300, taking money from 500 to 200, and its price label is gone.
        Assert.Equal(200, Money);
        Assert.Null(Play.Find("cell_price"));
        Drag("stunt_frontflip", "cell_2");
        // Dragging a cell onto the drag-back area empties it.
        Drag("cell_0", "stunt_drag_back");

        Play.Load("menu");
        Play.Click("open_stunts");
        EngineHost.Frames(5);
        Assert.Contains("cell_0: none\n", Program.Screen());
        // After a reload cell 0 stays empty and cell 2 keeps frontflip, so cell contents are
        // stored.
        Assert.Contains("cell_2: frontflip\n", Program.Screen());

        // A level's stunt buttons play the stunts of their cells; an empty cell plays nothing.
        Play.Load("parkour_1");
        Play.Click("stunt_0");
        Assert.DoesNotContain("player animation", Program.Screen());
        Play.Click("stunt_2");
        Assert.Contains("player animation: frontflip\n", Program.Screen());
    }
}
