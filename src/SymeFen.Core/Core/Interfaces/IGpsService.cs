using System.Threading.Tasks;

namespace SymeFen.Core.Interfaces
{
    public interface IGpsService
    {
        ///<summary>
        /// Gets the current location coordinates from the device's GPS service
        ///</summary>
        Task<Coordinate> GetLocation();
    }
}
