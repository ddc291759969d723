using System.Collections.Generic;
using UnityEngine;

public class AbilitiesCanvas : MonoBehaviour
{
    // Multipliers: SkillsMenu saves the value of the used skill piece of each track; health and
    // protection have no upgrade.
    public Dictionary<string, float> GetUsedValues()
    {
        return new Dictionary<string, float>
        {
            { "health", 1f },
            { "jump_force", PlayerPrefs.GetFloat("jump_force_level", 1f) },
            { "protection", 1f },
            { "rotation_speed", PlayerPrefs.GetFloat("rotate_force_level", 1f) }
        };
    }
}
