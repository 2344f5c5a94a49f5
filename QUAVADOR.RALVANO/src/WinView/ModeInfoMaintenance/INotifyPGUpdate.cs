/*
 * Receives an object of any type through UpdateWPG.
 */
using QUAVADOR.RALVANO.Model;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance
{
    interface INotifyPGUpdate
    {
        void UpdateWPG(object obj);
    }
}
