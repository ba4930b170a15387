/*
 * Holds what a scanner produced for one check: the raw MICR line, front and back image bytes, and
 * status flags. The image arrays are kept out of the XML, and Complete is worked out from the MICR
 * line and both images regardless of DocCompleted.
 */
using System.Xml.Serialization;

namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library
{
    public class CheckScan
    {       
        /// <summary>
        /// RawMICR starts null and the image arrays are left null, so Complete is false until all
        /// three are set; ScannerDocIdNumber starts at -1.
        /// </summary>
        public CheckScan()
        {
            DocCompleted = false;
            Removed = false;
            BImageRetrieved = false;
            NSequence = 0;
            RawMICR = null;
            ScannerDocIdNumber = -1;
        }
				        
        public bool DocCompleted { get; set; }
                      
		[XmlIgnore]
		public byte[] ImageBackArray { get; set; }
		        		
		[XmlIgnore]
		public byte[] ImageFrontArray { get; set; }
        
		public bool Removed { get; set; }
               		
		/// <summary>
		/// This and the next two serialized properties use the XML names ImageRetrieved,
		/// SequenceNumber and RawMICRLine instead of their property names.
		/// </summary>
		[XmlElement("ImageRetrieved")]
		public bool BImageRetrieved { get; set; }
                		
		[XmlElement("SequenceNumber")]
		public int NSequence { get; set; }
        
		[XmlElement("RawMICRLine")] 
        public string RawMICR { get; set; }

        public int ScannerDocIdNumber { get; set; }

        public bool Complete
        {
            get {
                return (null != RawMICR && null != ImageFrontArray && null != ImageBackArray);   
            }
        }
        
    }
}
