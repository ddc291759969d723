/*
 * Upgrade screen for three skills: jump force, rotate force and blood amount. Each skill is a
 * SkillPeace array whose state is 0 locked, 1 unlocked, or 2 used. The Roll methods raise or lower
 * the highest used index. Jump and rotate buy a new piece with GameData.money; blood grants a new
 * piece only after a completed rewarded ad. Every roll saves all states, plus each skill's current
 * value, to PlayerPrefs and redraws the indicators. OnEnable loads the states before drawing.
 */
using UnityEngine;
using UnityEngine.UI;
using ValdatixUtils.Monetization;

public class SkillsMenu : MonoBehaviour, ICloseEventHandler
{
    public int jumpForceCurrentUpgrade = 0;
    public int jumpForceMaxUpgrade = 8;

    public int rotateForceCurrentUpgrade = 0;
    public int rotateForceMaxUpgrade = 8;

    public int bloodAmountCurrentUpgrade = 0;
    public int bloodAmountMaxUpgrade = 5;

    public SkillPeace[] jumpForceSkills;

    public SkillPeace[] rotateForceSkills;

    public SkillPeace[] bloodAmountSkills;


    // links
    public SkillIndicator jumpForceSkillIndicator;
    public SkillIndicator rotateForceSkillIndicator;
    public SkillIndicator bloodAmountSkillIndicator;
    public Text moneyText;

    [Header("FadeSettings")]
    public CanvasRenderer[] fadeExceptions;

    /// <summary>
    /// true fades from 0 to 1 and activates the root; false fades from 1 to 0. Renderers listed in
    /// fadeExceptions are left out of the fade.
    /// </summary>
    public void FadeAlpha(bool inOrOut)
    {
        SinglentonMonoBehaviour<UIFader>.instance.Fade(new FadeSettings
        {
            fadeGroupRoot = gameObject,
            startAlpha = inOrOut ? 0.0f : 1.0f,
            endAlpha = inOrOut ? 1.0f : 0.0f,
            fadeTime = inOrOut ? UIFader.standartFadeInTime : UIFader.standartFadeOutTime,
            fadeExceptions = fadeExceptions,
            activateRoot = inOrOut
        });
    }

    private void OnEnable()
    {
        LoadData();
        UpdateIndicators();
        // Registers this menu so the close key routes to CloseEvent, which fades the menu out.
        KeyEventHandler.instance.SetCloseEventHandler(this);
    }

    public void CloseEvent()
    {
        Close();
    }

    public void Close()
    {
        FadeAlpha(false);
    }

    /// <summary>
    /// For each skill, the int states are cast straight into SkillIndicatorState, so the two line
    /// up by number. The next price belongs to the piece after the highest owned-or-used index. For
    /// example, states [2,2,1,0] give index 2, so index 3's price is shown. States [2,2,2,2] give
    /// index 3, which is Length-1, so "MAX" is shown.
    /// </summary>
    public void UpdateIndicators()
    {
        moneyText.text = SinglentonMonoBehaviour<GameData>.instance.money + "$";

        //jump skills
        var jumpSkillLevels = new System.Collections.Generic.List<SkillIndicatorState>();

        for (int i = 0; i < jumpForceSkills.Length; i++)
        {
            jumpSkillLevels.Add((SkillIndicatorState)jumpForceSkills[i].state);
        }

        jumpForceSkillIndicator.ShowSkill(new SkillShowInfo
        {
            skills = jumpSkillLevels.ToArray()
        });

        int jumpId = GetLastUnlockedOrUsedSkillPeace(jumpForceSkills);
        if (jumpId < jumpForceSkills.Length - 1)
        {
            jumpForceSkillIndicator.SetNextPrice(jumpForceSkills[jumpId + 1].price + "$");
        }
        else
        {
            jumpForceSkillIndicator.SetNextPrice("MAX");
        }


        //rotate skills
        var rotateSkillLevels = new System.Collections.Generic.List<SkillIndicatorState>();

        for (int i = 0; i < rotateForceSkills.Length; i++)
        {
            rotateSkillLevels.Add((SkillIndicatorState)rotateForceSkills[i].state);
        }

        rotateForceSkillIndicator.ShowSkill(new SkillShowInfo
        {
            skills = rotateSkillLevels.ToArray()
        });

        int rotateId = GetLastUnlockedOrUsedSkillPeace(rotateForceSkills);
        if (rotateId < rotateForceSkills.Length - 1)
        {
            rotateForceSkillIndicator.SetNextPrice(rotateForceSkills[rotateId + 1].price + "$");
        }
        else
        {
            rotateForceSkillIndicator.SetNextPrice("MAX");
        }


        //blood skills
        var bloodSkillLevels = new System.Collections.Generic.List<SkillIndicatorState>();

        for (int i = 0; i < bloodAmountSkills.Length; i++)
        {
            bloodSkillLevels.Add((SkillIndicatorState)bloodAmountSkills[i].state);
        }

        bloodAmountSkillIndicator.ShowSkill(new SkillShowInfo
        {
            skills = bloodSkillLevels.ToArray()
        });

        int bloodId = GetLastUnlockedOrUsedSkillPeace(bloodAmountSkills);
        if (bloodId < bloodAmountSkills.Length - 1)
        {
            bloodAmountSkillIndicator.SetNextPrice(bloodAmountSkills[bloodId + 1].price + "$");
        }
        else
        {
            bloodAmountSkillIndicator.SetNextPrice("MAX");
        }
    }

    /// <summary>
    /// Returns the highest index whose state is 1 or 2. If none qualifies it returns 0, the same as
    /// when only index 0 qualifies.
    /// </summary>
    public int GetLastUnlockedOrUsedSkillPeace(SkillPeace[] skillPeaces)
    {
        int nearestIndexOfUnlocked = 0;
        for (int i = 0; i < skillPeaces.Length; i++)
        {
            if (skillPeaces[i].state >= 1)
                if (i > nearestIndexOfUnlocked)
                    nearestIndexOfUnlocked = i;
        }
        return nearestIndexOfUnlocked;
    }

    /// <summary>
    /// Returns the highest index whose state is 2, or 0 when none is used. Lower pieces keep state
    /// 2, so this index is the skill's effective level.
    /// </summary>
    public int GetLastUsedSkillPeace(SkillPeace[] skillPeaces)
    {
        int nearestIndexOfUsed = 0;

        for (int i = 0; i < skillPeaces.Length; i++)
        {
            if (skillPeaces[i].state == 2)
                if (i > nearestIndexOfUsed)
                    nearestIndexOfUsed = i;
        }

        return nearestIndexOfUsed;
    }

    public int GetLastUnlockedSkillPeace(SkillPeace[] skillPeaces)
    {
        int nearestIndexOfUnlocked = 0;

        for (int i = 0; i < skillPeaces.Length; i++)
        {
            if (skillPeaces[i].state == 1)
                if (i > nearestIndexOfUnlocked)
                    nearestIndexOfUnlocked = i;
        }

        return nearestIndexOfUnlocked;
    }

    /// <summary>
    /// Raising works on jump force only. If an owned piece sits above the highest used one, the
    /// next piece is equipped for free; otherwise the next piece is bought when money covers its
    /// price. For example, [2,1,0] equips index 1 for free, while [2,2,0] buys index 2. Lowering
    /// sets the top used piece back to 1, and index 0 is never lowered.
    /// </summary>
    public void RollForceSkill(int direction) // direction 1 - increasing, -1 - decreasing
    {
        if (direction == 1)
        {

            int usedId = GetLastUsedSkillPeace(jumpForceSkills);

            if (usedId < jumpForceSkills.Length - 1)
            {
                if (usedId < GetLastUnlockedOrUsedSkillPeace(jumpForceSkills))
                {
                    jumpForceSkills[GetLastUsedSkillPeace(jumpForceSkills) + 1].state = 2;
                }
                else
                {
                    if (SinglentonMonoBehaviour<GameData>.instance.money >= jumpForceSkills[usedId + 1].price)
                    {
                        jumpForceSkills[usedId + 1].state = 2;
                        SinglentonMonoBehaviour<GameData>.instance.money -= jumpForceSkills[usedId + 1].price;

                        moneyText.text = SinglentonMonoBehaviour<GameData>.instance.money + "$";
                    }
                    else
                    {
                    }
                }
            }
        }
        else if (direction == -1)
        {
            int usedId = GetLastUsedSkillPeace(jumpForceSkills);
            if (usedId > 0)
            {
                jumpForceSkills[usedId].state = 1;
            }
            else
            {
                Debug.Log("CAN'T PERFORM ACTION");
            }
        }

        // Saving and redrawing happen even when nothing changed, such as at max level or when
        // money is short.
        SaveData();
        UpdateIndicators();
    }
    /// <summary>
    /// Runs when the ad ends. After a 0.5 s wait, success raises blood by one level through
    /// RollBloodSkillCodeNoAds; failure changes nothing.
    /// </summary>
    public void RollBloodSkillCallback(bool success)
    {
        StartCoroutine(command(() =>
        {
            if (success)
            {
                RollBloodSkillCodeNoAds(1);
            }
            else
            {

            }
        }, 0.5f));
    }

    /// <summary>
    /// Unlike jump and rotate, a new blood piece costs no money here: it comes through a rewarded
    /// ad, while owned pieces are re-equipped directly.
    /// </summary>
    public void RollBloodSkill(int direction)
    {
        if (direction == 1)
        {
            int usedId = GetLastUsedSkillPeace(bloodAmountSkills);

            if (usedId < bloodAmountSkills.Length - 1)
            {
                if (usedId < GetLastUnlockedOrUsedSkillPeace(bloodAmountSkills))
                {
                    bloodAmountSkills[GetLastUsedSkillPeace(bloodAmountSkills) + 1].state = 2;
                }
                else
                {
                    // The ad opens after 0.05 s and the level is granted later, in its callback.
                    // The save and redraw below therefore run first, with the states unchanged.
                    StartCoroutine(command(() =>
                    {
                        AdManager.instance.ShowRewarded(new RewardedParams { placement = "blood-skill", callback = (result) => RollBloodSkillCallback(result == RewardedResult.complete) });
                    }, 0.05f));
                }
            }
        }
        else if (direction == -1)
        {
            int usedId = GetLastUsedSkillPeace(bloodAmountSkills);
            if (usedId > 0)
            {
                bloodAmountSkills[usedId].state = 1;
            }
            else
            {

            }
        }

        SaveData();
        UpdateIndicators();
    }
    /// <summary>
    /// Reloads the states from PlayerPrefs before changing them. Both branches of the raise set the
    /// next piece to used without charging money.
    /// </summary>
    public void RollBloodSkillCodeNoAds(int direction)
    {
        LoadData();
        // direction 1 - increasing, -1 - decreasing
        if (direction == 1)
        {
            int usedId = GetLastUsedSkillPeace(bloodAmountSkills);

            if (usedId < bloodAmountSkills.Length - 1)
            {
                if (usedId < GetLastUnlockedOrUsedSkillPeace(bloodAmountSkills))
                {
                    bloodAmountSkills[GetLastUsedSkillPeace(bloodAmountSkills) + 1].state = 2;
                }
                else
                {
                    bloodAmountSkills[usedId + 1].state = 2;
                }
            }
        }
        else if (direction == -1)
        {
            int usedId = GetLastUsedSkillPeace(bloodAmountSkills);
            if (usedId > 0)
            {
                bloodAmountSkills[usedId].state = 1;
            }
            else
            {

            }
        }

        SaveData();
        UpdateIndicators();
    }
    /// <summary>
    /// Waits delay seconds of scaled game time, then invokes the action if it is not null.
    /// </summary>
    public System.Collections.IEnumerator command(System.Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (action != null)
            action.Invoke();
    }
    public System.Collections.IEnumerator command(System.Action<bool> action, bool val, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (action != null)
            action.Invoke(val);
    }
    /// <summary>
    /// The same rules as RollForceSkill, applied to rotateForceSkills.
    /// </summary>
    public void RollRotateSkill(int direction) // direction 1 - increasing, -1 - decreasing
    {
        if (direction == 1)
        {

            int usedId = GetLastUsedSkillPeace(rotateForceSkills);

            if (usedId < rotateForceSkills.Length - 1)
            {
                if (usedId < GetLastUnlockedOrUsedSkillPeace(rotateForceSkills))
                {
                    rotateForceSkills[GetLastUsedSkillPeace(rotateForceSkills) + 1].state = 2;
                }
                else
                {
                    if (SinglentonMonoBehaviour<GameData>.instance.money >= rotateForceSkills[usedId + 1].price)
                    {
                        rotateForceSkills[usedId + 1].state = 2;
                        SinglentonMonoBehaviour<GameData>.instance.money -= rotateForceSkills[usedId + 1].price;

                        moneyText.text = SinglentonMonoBehaviour<GameData>.instance.money + "$";
                    }
                    else
                    {
                    }
                }
            }
        }
        else if (direction == -1)
        {
            int usedId = GetLastUsedSkillPeace(rotateForceSkills);
            if (usedId > 0)
            {
                rotateForceSkills[usedId].state = 1;
            }
            else
            {
                Debug.Log("CAN'T PERFORM ACTION");
            }
        }

        SaveData();
        UpdateIndicators();
    }
    /// <summary>
    /// Writes each piece's state under a per-index key. It also writes the value of the highest
    /// used piece under bloodAmount, jump_force_level and rotate_force_level. When no piece is
    /// used, index 0's value is written.
    /// </summary>
    public void SaveData()
    {
        for (int i = 0; i < jumpForceSkills.Length; i++)
        {
            PlayerPrefs.SetInt("jump_force_skills_" + i, jumpForceSkills[i].state);
        }
        for (int i = 0; i < rotateForceSkills.Length; i++)
        {
            PlayerPrefs.SetInt("rotate_force_skills_" + i, rotateForceSkills[i].state);
        }
        for (int i = 0; i < bloodAmountSkills.Length; i++)
        {
            PlayerPrefs.SetInt("blood_amount_skills_" + i, bloodAmountSkills[i].state);
        }

        PlayerPrefs.SetFloat("bloodAmount", bloodAmountSkills[GetLastUsedSkillPeace(bloodAmountSkills)].value);
        PlayerPrefs.SetFloat("jump_force_level", jumpForceSkills[GetLastUsedSkillPeace(jumpForceSkills)].value);
        PlayerPrefs.SetFloat("rotate_force_level", rotateForceSkills[GetLastUsedSkillPeace(rotateForceSkills)].value);

        PlayerPrefs.Save();
    }

    /// <summary>
    /// The loops start at index 1, so index 0 keeps the state set on the component. A missing key
    /// reads as 0, meaning locked; on a fresh install everything above index 0 starts locked.
    /// </summary>
    public void LoadData()
    {
        for (int i = 1; i < jumpForceSkills.Length; i++)
        {
            var state = PlayerPrefs.GetInt("jump_force_skills_" + i, 0);
            jumpForceSkills[i].state = state;
        }


        for (int i = 1; i < rotateForceSkills.Length; i++)
        {
            var state = PlayerPrefs.GetInt("rotate_force_skills_" + i, 0);
            rotateForceSkills[i].state = state;
        }


        for (int i = 1; i < bloodAmountSkills.Length; i++)
        {
            var state = PlayerPrefs.GetInt("blood_amount_skills_" + i, 0);
            bloodAmountSkills[i].state = state;
        }
    }
}

/// <summary>
/// price is charged when the piece is bought. value is what SaveData stores as the skill's level
/// while this piece is the highest used.
/// </summary>
[System.Serializable]
public class SkillPeace
{
    public int id;
    public int state; // 0 - locked, 1 - unlocked, 2 - used
    public int price;
    public float value;
}
