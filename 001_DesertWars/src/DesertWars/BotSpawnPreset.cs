/*
 * Holds a serializable bot spawn setup: a name and a list of points, each with a health fraction
 * from 0 to 1. The verticalName and horizontalName properties build a display label on first read
 * and cache it, adding one separator per spawn point. For example, name "A" with two points gives
 * "A |  | " or "A --  -- ". The cache is only rebuilt while it is null or empty, so a label read
 * earlier ignores points added later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DesertWars
{
    [System.Serializable]
    public class BotSpawnPreset
    {
        [System.Serializable]
        public class PositionAndHealth
        {
            public Transform point;
            [Range(0,1)]
            public float health=1.0f;
        }
        public string name;
        public List<PositionAndHealth> spawnPoints;
        string _verticalName;
        string _horizontalName;
        public string verticalName
        {
            get
            {
                if (String.IsNullOrEmpty(_verticalName))
                {
                    _verticalName = name;
                    // Reads spawnPoints.Count, so the list must not be null when the property is
                    // first read.
                    for (int i = 0; i < spawnPoints.Count; i++)
                    {
                        _verticalName += " | ";
                    }
                }
                return _verticalName;
            }
        }

        public string horizontalName
        {
            get
            {
                // If name is empty and there are no points, the label stays empty and is rebuilt
                // on every read.
                if (String.IsNullOrEmpty(_horizontalName))
                {
                    _horizontalName = name;
                    for (int i = 0; i < spawnPoints.Count; i++)
                    {
                        _horizontalName += " -- ";
                    }
                }
                return _horizontalName;
            }
        }
    }
}
