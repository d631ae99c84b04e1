/*
 * Carries one device identifier; Initializer fills it from Build.Serial.
 */
namespace SymeFen.Core
{
    public class DeviceInfo
    {
        public string DeviceUniqueId { get; set; }
    }
}
