/*
 * Declares the remote calls that convert a file to an output type and record a purchase; each
 * returns a string.
 */
using System.Threading.Tasks;

namespace WeltaRa.Gamma.Data
{
    public interface IMicroService
    {
        Task<string> ConvertFile(string fileName, string outputType);
        Task<string> InsertPurchase(string platform = "", string deviceId = "", string model = "", string version = "", string appName = "", string appVersion = "", string item = "", bool status = false);
    }
}
