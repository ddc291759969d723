using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SkillsMenuTests : TestBase
{
    static SkillPeace[] Track(params int[] prices)
    {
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

    static float JumpLevel => PlayerPrefs.GetFloat("jump_force_level", 0f);

    [Fact]
    public void UpgradePaysTheNextPriceUntilMax()
    {
        GameData.instance.money = 250;
        SkillsMenu menu = Open();
        Text price = menu.jumpForceSkillIndicator.nextPrice;
        Assert.Equal("100$", price.text);
        Assert.Equal("250$", menu.moneyText.text);

        menu.RollForceSkill(1);
        Assert.Equal(150, GameData.instance.money);
        Assert.Equal("150$", menu.moneyText.text);
        Assert.Equal("200$", price.text);
        Assert.Equal(1.5f, JumpLevel);
        Assert.Equal(new[] { Color.green, Color.green, Color.black }, menu.jumpForceSkillIndicator.skillIndicators.Take(3).Select(i => i.color));

        // 150 is short of 200: nothing changes.
        menu.RollForceSkill(1);
        Assert.Equal(150, GameData.instance.money);
        Assert.Equal(0, menu.jumpForceSkills[2].state);
        Assert.Equal(1.5f, JumpLevel);

        GameData.instance.money = 1000;
        menu.RollForceSkill(1);
        menu.RollForceSkill(1);
        menu.RollForceSkill(1);
        Assert.Equal(500, GameData.instance.money);
        Assert.Equal("MAX", price.text);
        Assert.Equal(2.5f, JumpLevel);
    }

    [Fact]
    public void DowngradeKeepsPiecesOwnedSoReequipIsFree()
    {
        GameData.instance.money = 300;
        SkillsMenu menu = Open();
        menu.RollForceSkill(1);
        menu.RollForceSkill(1);
        menu.RollForceSkill(-1);
        menu.RollForceSkill(-1);
        // The base level is the floor.
        menu.RollForceSkill(-1);
        Assert.Equal(1f, JumpLevel);
        Assert.Equal(0, GameData.instance.money);
        Assert.Equal("300$", menu.jumpForceSkillIndicator.nextPrice.text);

        menu.RollForceSkill(1);
        Assert.Equal(1.5f, JumpLevel);
        Assert.Equal(0, GameData.instance.money);

        // A menu opened later shows the saved states.
        Assert.Equal(new[] { 2, 2, 1, 0 }, Open().jumpForceSkills.Select(s => s.state));
    }

    [Fact]
    public void NewBloodPieceComesFromARewardedAdForFree()
    {
        SkillsMenu menu = Open();
        menu.RollBloodSkill(1);
        EngineHost.Frames(40);
        Assert.Equal(2, menu.bloodAmountSkills[1].state);
        Assert.Equal(1.5f, PlayerPrefs.GetFloat("bloodAmount", 0f));
        Assert.Equal(0, GameData.instance.money);
    }
}
