using System;
using GARDAREN.ZALVATIA.Devices.Tracing.Library;

namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library
{
    #region Dichiarazioni delegati
    /// <summary>
    ///  Delegate for device state changed callback 
    /// </summary>
    /// <param name="DeviceType">Type of device emitting the message</param>
    /// <param name="serialNumber">Serial number of the device emitting the event</param>
    /// <param name="msgCode">Message code of the event (WVAPI_MSG_XXX, WVAPI_NOTE_XXX, WVAPI_ERR_XXX)</param>
    /// <param name="msgData">External pagram describing the event, according to msgCode</param>
    public delegate void VisionXApiCallbackHandler(short DeviceType, string serialNumber, int msgCode, IntPtr msgData);
    #endregion
}
