using System;

namespace BeltaRix {
    [Serializable]
    public class GameConfigGroup {
        public GameConfig[] configs;

        /// <summary>
        /// The config with the given label; when none has it, one picked at random, weighted by labelRatio.
        /// </summary>
        public GameConfig GetConfigByLabel(string label) {
            int total = 0;
            foreach (GameConfig config in configs) {
                if (config.userLabel == label) return config;
                total += config.labelRatio;
            }
            int pick = UnityEngine.Random.Range(0, total);
            foreach (GameConfig config in configs) {
                pick -= config.labelRatio;
                if (pick < 0) return config;
            }
            return null;
        }
    }
}
