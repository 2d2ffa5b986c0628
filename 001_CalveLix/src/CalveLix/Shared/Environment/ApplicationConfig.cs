/*
 * Holds per-install app details and maps the selected environment to the addresses of the API,
 * file viewer, e-learning, manager and LIMS services. Each URL property is recomputed on every
 * read by a switch on EnvName, so changing EnvName changes all five addresses at once, unless
 * ServerUrl is set. Any EnvName value outside DEV, DT, QA and LIVE resolves to the DT address for
 * every service.
 */
namespace CalveLix.Shared.Environment
{
    public class ApplicationConfig 
    {
        /// <summary>
        /// Each service has one constant per environment, and the Get...Url methods below choose
        /// among them.
        /// </summary>
        private const string API_URL_DEV = "http://192.168.2.58:44338/";
        private const string API_URL_DT = "https://dt.fieldsuite.example:408/";
        private const string API_URL_QA = "https://qa.fieldsuite.example:408/";
        private const string API_URL_LIVE = "https://services.fieldsuite.example/";

        private const string VIEWER_URL_DEV = "https://dev-test.fieldsuite.example:409/";
        private const string VIEWER_URL_DT = "https://dt.fieldsuite.example:409/";
        private const string VIEWER_URL_QA = "https://qa.fieldsuite.example:409/";
        private const string VIEWER_URL_LIVE = "https://fileviewer.fieldsuite.example/";

        private const string ELEARNING_URL_DEV = "https://dev-test.fieldsuite.example:410/";
        private const string ELEARNING_URL_DT = "https://dt.fieldsuite.example:406/";
        private const string ELEARNING_URL_QA = "https://qa.fieldsuite.example:406/";
        private const string ELEARNING_URL_LIVE = "https://eLearning.fieldsuite.example/";

        private const string MANAGER_URL_DEV = "https://dev-test.fieldsuite.example/";
        private const string MANAGER_URL_DT = "https://dt.fieldsuite.example/";
        private const string MANAGER_URL_QA = "https://qa.fieldsuite.example/";
        private const string MANAGER_URL_LIVE = "https://app.fieldsuite.example/";

        private const string LIMS_URL_DEV = "https://dev-test.fieldsuite.example:413/";
        private const string LIMS_URL_DT = "https://dt.fieldsuite.example:413/";
        private const string LIMS_URL_QA = "https://qa.fieldsuite.example:413/";
        private const string LIMS_URL_LIVE = "https://lims.fieldsuite.example/";

        public string AppVersion { get; set; }
        public string AppName { get; set; }
        public string DeviceName { get; set; }
        /// <summary>
        /// The enum member's name, so EnvironmentName.QA gives "QA".
        /// </summary>
        public string EnvLabel => EnvName.ToString();
        public EnvironmentName EnvName { get; set; }
        /// <summary>
        /// Computed on each access, so it always reflects the current EnvName.
        /// </summary>
        public string ApiUrl => ServerUrl ?? GetApiUrl();
        public string ApiKey { get; set; }
        public string FileViewerUrl => ServerUrl ?? GetViewerUrl();
        public string ElearningUrl  => ServerUrl ?? GetElearningUrl();
        public string LIMSUrl => ServerUrl ?? GetLIMSUrl();
        public string ManagerUrl => ServerUrl ?? GetManagerUrl();
        /// <summary>
        /// When set, one server answers for every service in place of EnvName's addresses.
        /// </summary>
        public string ServerUrl { get; set; }


        /// <summary>
        /// Returns the e-learning address for EnvName; unlisted values fall back to the DT
        /// constant.
        /// </summary>
        private string GetElearningUrl()
        {
            switch (EnvName)
            {
                case EnvironmentName.DEV:
                    return ELEARNING_URL_DEV;
                case EnvironmentName.DT:
                    return ELEARNING_URL_DT;
                case EnvironmentName.QA:
                    return ELEARNING_URL_QA;
                case EnvironmentName.LIVE:
                    return ELEARNING_URL_LIVE;
                default:
                    return ELEARNING_URL_DT;
            }
        }

        /// <summary>
        /// Returns the manager address for EnvName, with the DT constant as the default branch.
        /// </summary>
        private string GetManagerUrl()
        {
            switch (EnvName)
            {
                case EnvironmentName.DEV:
                    return MANAGER_URL_DEV;
                case EnvironmentName.DT:
                    return MANAGER_URL_DT;
                case EnvironmentName.QA:
                    return MANAGER_URL_QA;
                case EnvironmentName.LIVE:
                    return MANAGER_URL_LIVE;
                default:
                    return MANAGER_URL_DT;
            }
        }

        /// <summary>
        /// Returns the LIMS address for EnvName, again defaulting to the DT constant.
        /// </summary>
        private string GetLIMSUrl()
        {
            switch (EnvName)
            {
                case EnvironmentName.DEV:
                    return LIMS_URL_DEV;
                case EnvironmentName.DT:
                    return LIMS_URL_DT;
                case EnvironmentName.QA:
                    return LIMS_URL_QA;
                case EnvironmentName.LIVE:
                    return LIMS_URL_LIVE;
                default:
                    return LIMS_URL_DT;
            }
        }

        /// <summary>
        /// Returns the API base address for EnvName. Each of these constants ends with a slash, so
        /// callers can append relative paths directly.
        /// </summary>
        private string GetApiUrl()
        {
            switch (this.EnvName)
            {
                case EnvironmentName.DEV:
                    return API_URL_DEV;
                case EnvironmentName.DT:
                    return API_URL_DT;
                case EnvironmentName.QA:
                    return API_URL_QA;
                case EnvironmentName.LIVE:
                    return API_URL_LIVE;
                // Reached for enum values that have no case, such as a number cast to
                // EnvironmentName.
                default:
                    return API_URL_DT;
            }
        }

        /// <summary>
        /// Returns the file viewer address for EnvName, defaulting to DT like the other getters.
        /// </summary>
        private string GetViewerUrl()
        {
            switch (this.EnvName)
            {
                case EnvironmentName.DEV:
                    return VIEWER_URL_DEV;
                case EnvironmentName.DT:
                    return VIEWER_URL_DT;
                case EnvironmentName.QA:
                    return VIEWER_URL_QA;
                case EnvironmentName.LIVE:
                    return VIEWER_URL_LIVE;
                default:
                    return VIEWER_URL_DT;
            }
        }
    }
}
