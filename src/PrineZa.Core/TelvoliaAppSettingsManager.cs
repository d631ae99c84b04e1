using SymeFen.Core.Configuration;

namespace PrineZa.Core
{
    /// <summary>
    /// PrineZa's settings, read from Assets/AppSettings.json
    /// </summary>
    public class TelvoliaAppSettingsManager : AppSettingsManager
    {
        public string GooglePlacesApiKey { get; set; }
    }
}
