// Stand-in for Microsoft.Owin.Security (no registry here serves it): the data protection that
// SignalR uses for its connection tokens, over System.Security.Cryptography.ProtectedData.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Owin;

namespace Microsoft.Owin.Security.DataProtection
{
    public interface IDataProtector
    {
        byte[] Protect(byte[] userData);

        byte[] Unprotect(byte[] protectedData);
    }

    public interface IDataProtectionProvider
    {
        IDataProtector Create(params string[] purposes);
    }

    public static class AppBuilderExtensions
    {
        private const string ProviderKey = "security.DataProtectionProvider";

        /// <summary>
        /// The provider the host put into the builder's properties, or null when it put none.
        /// </summary>
        public static IDataProtectionProvider GetDataProtectionProvider(this IAppBuilder app)
        {
            object value;
            // A null builder gives null in this stub, unlike Microsoft.Owin, which throws
            // ArgumentNullException for it.
            if (app == null || !app.Properties.TryGetValue(ProviderKey, out value))
            {
                return null;
            }

            return value as IDataProtectionProvider;
        }
    }

    public class DpapiDataProtectionProvider : IDataProtectionProvider
    {
        private readonly string _appName;

        public DpapiDataProtectionProvider(string appName)
        {
            _appName = appName ?? string.Empty;
        }

        public IDataProtector Create(params string[] purposes)
        {
            var entropy = new List<string> { _appName };
            entropy.AddRange(purposes ?? new string[0]);
            return new DpapiDataProtector(Encoding.UTF8.GetBytes(string.Join(".", entropy)));
        }

        private class DpapiDataProtector : IDataProtector
        {
            private readonly byte[] _entropy;

            public DpapiDataProtector(byte[] entropy)
            {
                _entropy = entropy;
            }

            public byte[] Protect(byte[] userData)
            {
                return ProtectedData.Protect(userData, _entropy, DataProtectionScope.CurrentUser);
            }

            public byte[] Unprotect(byte[] protectedData)
            {
                return ProtectedData.Unprotect(protectedData, _entropy, DataProtectionScope.CurrentUser);
            }
        }
    }
}
