/*
 * Loads all survival wave definitions once and serves them as an endless sequence of waves. Rows
 * with wave number 0 and type Setting become named integer settings. Rows with a positive wave
 * number are grouped by number into waves in ascending order. Once the defined waves run out,
 * InfiniteWaves keeps deriving harder copies of the last one.
 */
using System.Collections.Generic;
using System.Linq;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using UnityDI;

namespace DesertWars
{
    class SurvWaveController
    {
        private SurvWave[] _waves;

        [Dependency] private Definitions _definitions;

        public SurvWaveController()
        {
            // Injection has to come first, because _definitions is read immediately after.
            ContainerHolder.Container.BuildUp(this);

            MaxWave = _definitions.SurvWaveDefs.Max(a => a.WaveNo);

            // ToDictionary throws if two settings share an ItemId.
            _settings = _definitions.SurvWaveDefs.Where(a => a.WaveNo == 0 && a.Type == SurvWaveOptionType.Setting).ToDictionary(a=>a.ItemId, a=>a.Value);

            _waves = _definitions.SurvWaveDefs.Where(a => a.WaveNo > 0).GroupBy(a => a.WaveNo).OrderBy(a => a.Key).Select(a => new SurvWave(a.ToArray(), _definitions.SurvBotDefs, _definitions.CarUpgradeDefDict, _definitions.WeaponUpgradeDefDict)).ToArray();
        }

        public int MaxWave { get; private set; }

        public int GetSetting(string key, int defaultValue)
        {
            int value;
            if (_settings.TryGetValue(key, out value))
            {
                return value;
            }
            return defaultValue;
        }

        private Dictionary<string, int> _settings = new Dictionary<string, int>();

        public IEnumerator<SurvWave> InfiniteWaves()
        {
            foreach (var wave in _waves)
            {
                yield return wave;
            }

            // Numbering continues from the last defined wave, so 20 is followed by 21, 22 and on.
            // The settings are percentages, so the default of 10 adds 0.1 to each multiplier per
            // wave. Last throws when no wave is defined.
            var lastWave = _waves.Last();
            var count = lastWave.WaveNo;
            var hpBuff = GetSetting("InfiniteWaveHpBuff", 10) / 100f;
            var dmgBuff = GetSetting("InfiniteWaveDamageBuff", 10) / 100f;
            while (true)
            {
                lastWave = lastWave.CreateWave(++count, hpBuff, dmgBuff);
                yield return lastWave;
            }
        }
    }
}
