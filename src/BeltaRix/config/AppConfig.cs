namespace BeltaRix.config {
    public class AppConfig {
        public static readonly AppConfig Instance = new AppConfig();

        // {0} is the app version, {1} the Unix time in milliseconds.
        public string configURL = "http://localhost:8000/config.json?version={0}&t={1}";
        public string talkingDataKey = "TALKINGDATA_APP_KEY";
    }
}
