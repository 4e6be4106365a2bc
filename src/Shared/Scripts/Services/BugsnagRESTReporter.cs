namespace Shared.Scripts.Services
{
    /// <summary>
    /// Exception reports for the Bugsnag REST path of FabricReporter, serialised to JSON as they are.
    /// </summary>
    public static class BugsnagRESTReporter
    {
        /// <summary>
        /// Field names are written as the JSON keys, so renaming one changes the report that is
        /// sent.
        /// </summary>
        public class User
        {
            public string email;
            public string name;
            public string id;
        }

        public class App
        {
            public string id;
            public string version;
            public int versionCode;
            public string buildUUID;
            public string releaseStage;
        }

        public class Report
        {
            public string apiKey;
            public string name;
            public string reason;
            public string stackTrace;
            public User user;
            public App app;
        }

        /// <summary>
        /// Makes reports that carry the same key, user and app.
        /// </summary>
        public class ReportFactory
        {
            private readonly string _apiKey;
            private readonly User _user;
            private readonly App _app;

            public ReportFactory(string apiKey, User user, App app)
            {
                _apiKey = apiKey;
                _user = user;
                _app = app;
            }

            public Report Create(string name, string reason, string stackTrace)
            {
                // Every report holds the factory's own User and App objects, so changing one later
                // shows in all reports from this factory.
                return new Report
                {
                    apiKey = _apiKey,
                    name = name,
                    reason = reason,
                    stackTrace = stackTrace,
                    user = _user,
                    app = _app
                };
            }
        }
    }
}
