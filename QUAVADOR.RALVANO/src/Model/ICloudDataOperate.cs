/*
 * Declares add, delete and add-or-update operations on cloud data, each reporting success as a
 * bool.
 */
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.RequestData;

namespace QUAVADOR.RALVANO.Model
{
    interface ICloudDataOperate
    {
        bool AddObject();
        bool DelObject();
        bool AddorUpdateObject();
    }
}
