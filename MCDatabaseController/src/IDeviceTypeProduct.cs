/*
 * Declares a contract for reading a list of device types and reading or setting one device-type
 * string.
 */
using System.Collections.Generic;

namespace MCDatabaseController.Models.Products
{
    public interface IDeviceTypeProduct
    {
        List<string> GetDeviceTypeList();
        string GetDeviceTypeString();
        void SetDeviceTypeString(string deviceType);
    }
}
