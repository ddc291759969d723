/*
 * Colors a row of skill images by their locked, unlocked or used state and shows the next price as
 * text.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillIndicator : MonoBehaviour
{
    public Image[] skillIndicators;
    public Color lockedSkillColor;
    public Color unlockedSkillColor;
    public Color usedSkillColor;

    public Text nextPrice;

    public virtual void SetNextPrice(string text)
    {
        nextPrice.text = text;
    }

    public virtual void ShowSkill(SkillShowInfo info)
    {
        // Image i follows skills[i], so skills must not be longer than skillIndicators. Images
        // past skills' length keep their color, and unknown states are shown as locked.
        for (int i = 0; i < info.skills.Length; i++)
        {
            switch (info.skills[i])
            {
                case SkillIndicatorState.locked:
                    skillIndicators[i].color = lockedSkillColor;
                    break;
                case SkillIndicatorState.unlocked:
                    skillIndicators[i].color = unlockedSkillColor;
                    break;
                case SkillIndicatorState.used:
                    skillIndicators[i].color = usedSkillColor;
                    break;
                default:
                    skillIndicators[i].color = lockedSkillColor;
                    break;
            }
        }
    }
}

public class SkillShowInfo
{
    public SkillIndicatorState[] skills;
}
