/*
 * Keeps three double-feed settings in memory and exposes them through generic get and set calls
 * keyed by ManufacturerFeatureType, logging every supported read or write. The properties are the
 * only state; nothing here talks to a device.
 */
using System;
using System.Diagnostics;


namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library
{
    public class VisionApiFeatures : IManufacturerFeatures
    {
        private readonly LogDelegate _logDelegate;

        public int DoubleFeedPhotoCellPower { get; set; }
        public int DoubleFeedTestPosInMillimeters { get; set; }
        public int DoubleFeedConfidence { get; set; }

        public VisionApiFeatures(LogDelegate logDelegate)
        {
            _logDelegate = logDelegate;

            // Defaults apply until SetFeature or the property setters change them.
            DoubleFeedPhotoCellPower = 5;
            DoubleFeedTestPosInMillimeters = 50;
            DoubleFeedConfidence = 7;
        }
        
        /// <summary>
        /// The stored int is converted with Convert.ChangeType; with defaults,
        /// GetFeature&lt;string&gt;(DoubleFeedConfidence) returns "7", while a T with no conversion
        /// from int throws InvalidCastException.
        /// </summary>
        public T GetFeature<T>(ManufacturerFeatureType featureType)
        {
            switch (featureType)
            {
                case ManufacturerFeatureType.DoubleFeedConfidence:
                    Log(TraceEventType.Information, $"DoubleFeedConfidence returning: '{DoubleFeedConfidence}'");
                    return (T)Convert.ChangeType(DoubleFeedConfidence, typeof(T));

                case ManufacturerFeatureType.DoubleFeedPhotoCellPower:
                    Log(TraceEventType.Information, $"DoubleFeedPhotoCellPower returning: '{DoubleFeedPhotoCellPower}'");
                    return (T)Convert.ChangeType(DoubleFeedPhotoCellPower, typeof(T));

                case ManufacturerFeatureType.DoubleFeedTestPosInMillimeters:
                    Log(TraceEventType.Information, $"DoubleFeedTestPosInMillimeters returning: '{DoubleFeedTestPosInMillimeters}'");
                    return (T)Convert.ChangeType(DoubleFeedTestPosInMillimeters, typeof(T));
            }

            // Unlisted feature types return default(T), such as 0 or null, without logging.
            return default(T);
        }

        /// <summary>
        /// Convert.ToInt32 rounds to even, so 7.5 stores 8 and "12" stores 12; an unconvertible
        /// value throws before anything is assigned, and unlisted types are ignored.
        /// </summary>
        public void SetFeature<T>(ManufacturerFeatureType featureType, T featureValue)
        {
            switch (featureType)
            {
                case ManufacturerFeatureType.DoubleFeedConfidence:
                    DoubleFeedConfidence = Convert.ToInt32(featureValue);
                    Log(TraceEventType.Information, $"DoubleFeedConfidence set: '{DoubleFeedConfidence.ToString()}'");
                    break;

                case ManufacturerFeatureType.DoubleFeedPhotoCellPower:
                    DoubleFeedPhotoCellPower = Convert.ToInt32(featureValue);
                    Log(TraceEventType.Information, $"DoubleFeedPhotoCellPower set: '{DoubleFeedPhotoCellPower.ToString()}'");
                    break;

                case ManufacturerFeatureType.DoubleFeedTestPosInMillimeters:
                    DoubleFeedTestPosInMillimeters = Convert.ToInt32(featureValue);
                    Log(TraceEventType.Information, $"DoubleFeedTestPosInMillimeters set: '{DoubleFeedTestPosInMillimeters.ToString()}'");
                    break;
            }
        }

        private void Log(TraceEventType entryType, string message)
        {
            // A null delegate simply turns logging off.
            if (_logDelegate != null)
            {
                _logDelegate(entryType, message);
            }
        }

        public delegate void LogDelegate(TraceEventType entryType, string message);
    }
}
