/*
 * Serializable named set of anchor configurations; SetPose selects one by poseName.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BraneNor.WeaponIK
{
    [Serializable]
    public class IKAnchorsPose
    {
        public List<IKAnchorConfiguration> configuration;
        public string poseName = "default";
    }
}
