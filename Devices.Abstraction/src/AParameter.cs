namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// this structure contains the values of the Parameters of the device.
    /// These parameters depend of the device property.
    /// </summary>
    public struct AParameter
    {
        
        #region Public Constants

        /// <summary>
        /// ByValTStr reserves 35 characters inline, including the terminating null, so at most 34
        /// characters of description come through.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 35)]
        public string sDescription;
        /// <summary>
        /// The same null rule applies here, so the unit text holds at most 4 characters.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5)]
        public string sUnit;
        /// <summary>
        /// The four ushort fields follow the two inline strings in declaration order, so reordering
        /// them changes the native layout.
        /// </summary>
        public ushort usValue;
        public ushort usDefault;
        public ushort usMin;
        public ushort usMax;

        #endregion
    }

}
