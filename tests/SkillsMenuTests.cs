/*
 * Builds a SkillsMenu in code, with three short skill tracks and bare indicators. It checks
 * RollForceSkill's buying and stepping down against GameData money and the saved states. Each Open
 * makes a fresh menu, so a second Open shows what the first one saved.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SkillsMenuTests : TestBase
{
    static SkillPeace[] Track(params int[] prices)
    {
        // Piece i gets id i and value 1 + 0.5 i. Piece 0 starts in state 2 (in use) and the rest
        // in state 0. For example, Track(0, 100, 200, 300) gives values 1, 1.5, 2 and 2.5.
        return prices.Select((p, i) => new SkillPeace { id = i, state = i == 0 ? 2 : 0, price = p, value = 1f + i * 0.5f }).ToArray();
    }

    static SkillIndicator Indicator(int count)
    {
        GameObject go = new GameObject("indicator");
        SkillIndicator indicator = go.AddComponent<SkillIndicator>();
        indicator.skillIndicators = Enumerable.Range(0, count).Select(_ => go.AddComponent<Image>()).ToArray();
        indicator.lockedSkillColor = Color.black;
        indicator.unlockedSkillColor = Color.yellow;
        indicator.usedSkillColor = Color.green;
        indicator.nextPrice = go.AddComponent<Text>();
        return indicator;
    }

    // Fields are set while the menu is inactive, as a scene would hold them before OnEnable.
    static SkillsMenu Open()
    {
        GameObject go = new GameObject("skills");
        go.SetActive(false);
        SkillsMenu menu = go.AddComponent<SkillsMenu>();
        menu.jumpForceSkills = Track(0, 100, 200, 300);
        menu.rotateForceSkills = Track(0, 100);
        menu.bloodAmountSkills = Track(0, 0, 0);
        menu.jumpForceSkillIndicator = Indicator(4);
        menu.rotateForceSkillIndicator = Indicator(2);
        menu.bloodAmountSkillIndicator = Indicator(3);
        menu.moneyText = go.AddComponent<Text>();
        go.SetActive(true);
        return menu;
    }

    /// <summary>
    /// Reads 0 when no jump level was ever saved.
    /// </summary>
    static float JumpLevel => PlayerPrefs.GetFloat("jump_force_level", 0f);

    [Fact]
    public void UpgradeShortOfTheNextPriceChangesNothing()
    {
        GameData.instance.money = 50;
        SkillsMenu menu = Open();
        // With 50 held and the next piece priced 100, nothing is bought.
        menu.RollForceSkill(1);
        Assert.Equal(50, GameData.instance.money);
        Assert.Equal(0, menu.jumpForceSkills[1].state);
    }

    [Fact]
    public void DowngradeStopsAtTheBaseLevelAndAMenuOpenedLaterShowsTheSavedStates()
    {
        GameData.instance.money = 100;
        SkillsMenu menu = Open();
        menu.RollForceSkill(1);
        menu.RollForceSkill(-1);
        // The base level is the floor: it stays in use.
        menu.RollForceSkill(-1);
        // Piece 0 is still in state 2, and the saved jump level is its value, 1.
        Assert.Equal(2, menu.jumpForceSkills[0].state);
        Assert.Equal(1f, JumpLevel);

        // The new menu loads state 2 for the base, 1 for the piece that was bought and then
        // stepped down from, and 0 for the rest.
        Assert.Equal(new[] { 2, 1, 0, 0 }, Open().jumpForceSkills.Select(s => s.state));
    }
}
