// Stand-in for the macOS host's Foundation (it doesn't exist here): the members the program uses,
// with the main bundle's Info.plist read from beside the program's folder, as in an app bundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Foundation
{
    /// <summary>
    /// Names a class for the native side: AppKit creates the "AppDelegate" and the windows of a NIB
    /// by these names.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        internal static Type FindType(string name)
        {
            var types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes());
            var type = types.FirstOrDefault(t => t.GetCustomAttributes(typeof(RegisterAttribute), false)
                .Cast<RegisterAttribute>().Any(r => r.Name == name));
            if (type == null)
            {
                throw new InvalidOperationException("No class is registered as " + name);
            }
            return type;
        }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute(string selector)
        {
            Selector = selector;
        }

        public string Selector { get; private set; }
    }

    public class NSNotification
    {
    }

    public class NSCoder
    {
    }

    public class NSDictionary
    {
        private readonly Dictionary<string, string> _values;

        internal NSDictionary(Dictionary<string, string> values)
        {
            _values = values;
        }

        /// <summary>
        /// The value of the key, or null when the dictionary has none.
        /// </summary>
        public string this[string key]
        {
            get
            {
                string value;
                return _values.TryGetValue(key, out value) ? value : null;
            }
        }
    }

    public class NSBundle
    {
        private static NSBundle _mainBundle;

        private NSBundle(string infoPlist)
        {
            var values = new Dictionary<string, string>();
            if (File.Exists(infoPlist))
            {
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                using (var reader = XmlReader.Create(infoPlist, settings))
                {
                    var dict = XDocument.Load(reader).Root.Element("dict");
                    foreach (var key in dict.Elements("key"))
                    {
                        values[key.Value] = key.ElementsAfterSelf().First().Value;
                    }
                }
            }
            InfoDictionary = new NSDictionary(values);
        }

        /// <summary>
        /// The bundle of the running program: its Info.plist is Contents/Info.plist when the
        /// program is Contents/MacOS/program.
        /// </summary>
        public static NSBundle MainBundle
        {
            get
            {
                if (_mainBundle == null)
                {
                    _mainBundle = new NSBundle(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "Info.plist"));
                }
                return _mainBundle;
            }
        }

        public NSDictionary InfoDictionary { get; private set; }
    }
}
