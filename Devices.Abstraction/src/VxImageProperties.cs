namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library
{
    /// <summary>
    /// Image settings are plain uint codes rather than enums, so nothing stops a value outside the
    /// accepted set; per its comment, multi-page paging applies only to TIFF.
    /// </summary>
    public struct VxImageProperties
    {
        /// <summary>
        /// Image format
        /// ( VAPI_TIFF, VAPI_BMP )
        /// </summary>
        public uint Format;
        /// <summary>
        /// Image paging
        /// ( VAPI_PAGING_SINGLE, VAPI_PAGING_MULTI (TIFF only) )
        /// </summary>
        public uint Paging;
        /// <summary>
        /// Image resolution
        /// </summary>
        public uint Resolution;
        /// <summary>
        /// Image color depth
        /// </summary>
        public uint ColorDepth;
        /// <summary>
        /// Image threshold
        /// </summary>
        public uint Threshold;
    }
}
