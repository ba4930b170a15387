/*
 * Carries fault details built either from an exception or from a level, source and message,
 * together with a creation time and a multi-line text rendering for logs.
 */
using System;
using System.Text;

namespace GARDAREN.ZALVATIA.Devices.Service.SignalR
{
    public enum FaultLevelEnum
    {
        Info,
        Exception
    }

    public class WebFaultDetail
    {
        #region Constructors
	    /// <summary>
	    /// Every other constructor chains here, so every fault gets a local timestamp and starts at
	    /// level Info.
	    /// </summary>
	    public WebFaultDetail()
        {
            Timestamp = DateTime.Now;
            faultLevel = FaultLevelEnum.Info.ToString();
        }

         /// <summary>
        /// New constructor to pass additional parameters related to device status and service status.
        /// </summary>
        /// <param name="e">
        /// The exception
        /// </param>
        /// <param name="deviceStatus">
        /// Device protocol state while the exception occurred
        /// </param>
        /// <param name="serviceStatus">
        /// Status of current protocol while the exception occurred
        /// </param>
        public WebFaultDetail(Exception e, string deviceStatus, string serviceStatus)
            : this()
        {
            // e must not be null. Its inner exception, when present, is kept as full text
            // including its stack trace.
            this.Message = e.Message;
            this.Source = e.Source;
            this.DeviceStatus = deviceStatus;
            this.ServiceStatus = serviceStatus;
            this.faultLevel = FaultLevelEnum.Exception.ToString();

            // Notes: Return the InnerException of the exception if the exception has an
            //        InnerException; otherwise, return null reference (Nothing in Visual Basic).
            if (e.InnerException != null)
            {
                this.InnerException = e.InnerException.ToString();
            }
        }

        public WebFaultDetail(FaultLevelEnum faultLevel, String source, String message)
            : this()
        {
            this.faultLevel = faultLevel.ToString();
            this.Source = source;
            this.Message = message;
        }

        public WebFaultDetail(Exception e, FaultLevelEnum faultLevel, String source, String message)
            : this(faultLevel, source, message)
        {
            // Here the whole exception e, not its inner exception, is stored as text in
            // InnerException, while Message and Source come from the arguments.
            this.InnerException = e.ToString();
        }

	    #endregion

        #region Public Properties

        public DateTime Timestamp { get; set; }

        public String Message { get; set; }

        public String Source { get; set; }

        public String Operation { get; set; }

        public String Reason { get; set; }

        public String InnerException { get; set; }

        /// <summary>
        /// Holds the level as the enum member's name. It is set only from FaultLevelEnum.ToString
        /// in the constructors, so the FaultLevel getter can always parse it back.
        /// </summary>
        private String faultLevel { get; set; }

        /// <summary>
        /// Device and service status are set only by the exception-and-status constructor and are
        /// read only by ToString.
        /// </summary>
        private String DeviceStatus { get; set; }

        private String ServiceStatus { get; set; }

        public FaultLevelEnum FaultLevel
        {
            get
            {
                return (FaultLevelEnum)Enum.Parse(typeof(FaultLevelEnum), faultLevel);
            }
        }

        #endregion

        #region ToString
        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            // Each field goes on its own line. The status lines print with nothing after the colon
            // when unset, and the inner exception line is added only when present.
            text.AppendFormat("Fault Level: {0}", FaultLevel);
            text.AppendLine();
            text.AppendFormat("Source: {0}", Source);
            text.AppendLine();
            text.AppendFormat("Message: {0}", Message);
            text.AppendLine();
            text.AppendFormat("Device Status: {0}", DeviceStatus);
            text.AppendLine();
            text.AppendFormat("Service Status: {0}", ServiceStatus);
            text.AppendLine();

            if (InnerException != null) 
            {
                 text.AppendFormat("InnerException: {0}", InnerException);
                 text.AppendLine();
            }

            return text.ToString();
        }

        #endregion

    }
}
